/*
 * Edits a behavior condition whose comparison depends on the type of the attribute chosen in an
 * inline parameter editor. The constructor loads four template predicates (boolean, string,
 * number, enumeration) from XML resources. When the chosen parameter changes, the handler maps the
 * attribute's Type to one of those kinds. It then either keeps the condition's current predicate,
 * if it is already of that kind, or switches to the stored template. The choice goes into
 * SelectedPredicate, whose change callback writes it into the DataContext Condition, and exactly
 * one of four Visibility properties is made Visible. The Loaded handlers fill each operator combo
 * box once.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml.ExpressionEditor;
using Condition = DrataZo.GameObjects.Behaviors.Condition;

namespace DrataZo.BehaviorLibrary.Conditions
{
	public partial class Attribute : UserControl
    {
        /// <summary>
        /// The four templates are read inside UndoManager.IgnoreChanges, so building them happens
        /// while the undo manager is told to ignore changes. Each template stays in its field until
        /// the parameter handler replaces it.
        /// </summary>
        public Attribute()
        {
            InitializeComponent();
            using (UndoManager.IgnoreChanges())
            {
                m_booleanPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/Boolean.xml");
                m_stringPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/String.xml");
                m_numberPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/Number.xml");
                m_enumerationPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/Enumeration.xml");
            }
        }

        /// <summary>
        /// Maps attribute types to predicate kinds: "boolean" to boolean; "text" and "image" to
        /// string; "real", "integer", "index" and "angle" to number; "enumeration" to enumeration.
        /// Example: if an "integer" attribute is chosen while the condition's predicate has Type
        /// "string", SelectedPredicate becomes NumberPredicate, and the callback replaces the
        /// condition's string predicate with it. If the predicate already has Type "number", it is
        /// adopted instead and kept.
        /// </summary>
        private void ParameterEditor_ParameterChanged(object sender, RoutedEventArgs e)
        {
            // Cleared first so that a previous enumeration attribute's items do not linger; only
            // the enumeration branch sets it again.
            EnumItemsComboBox.DataContext = null;
            
            // With no path context nothing is selected, so every editor is hidden and the
            // condition's predicate is left as it is.
            if ((sender as InlineAttributesEditor).InternalParameterSelectionEditor.PathContext == null)
            {
                IsStringMode = Visibility.Collapsed;
                IsNumberMode = Visibility.Collapsed;
                IsBooleanMode = Visibility.Collapsed;
                IsEnumerationMode = Visibility.Collapsed;
                return;
            }
            DrataZo.GameObjects.Attributes.Attribute attrib = (sender as InlineAttributesEditor).InternalParameterSelectionEditor.PathContext.Target;
            
            if (attrib != null)
            {
                if (attrib.Type == "boolean")
                {
                    // A predicate of another kind is replaced by the stored boolean predicate.
                    // Because the else branch overwrites BooleanPredicate, this may be a predicate
                    // adopted earlier rather than the one read in the constructor.
                    if ((DataContext as Condition).Predicate.Type != "boolean")
                    {
                        SelectedPredicate = BooleanPredicate;
                    }
                    else
                    {
                        // Adopting the matching predicate keeps the settings already stored in the
                        // condition. It also remembers that predicate for later switches back to
                        // this kind.
                        BooleanPredicate = (DataContext as Condition).Predicate;
                        SelectedPredicate = BooleanPredicate;
                    }
                    
                    IsStringMode = Visibility.Collapsed;
                    IsNumberMode = Visibility.Collapsed;
                    IsBooleanMode = Visibility.Visible;
                    IsEnumerationMode = Visibility.Collapsed;
                }
                else if (attrib.Type == "text" || attrib.Type == "image")
                {
                    // The condition's predicate kind is "string", not "text", so text and image
                    // attributes both use the string editor.
                    if ((DataContext as Condition).Predicate.Type != "string")
                    {
                        SelectedPredicate = StringPredicate;
                    }
                    else
                    {
                        StringPredicate = (DataContext as Condition).Predicate;
                        SelectedPredicate = StringPredicate;
                    }
                    IsBooleanMode = Visibility.Collapsed;
                    IsNumberMode = Visibility.Collapsed;
                    IsStringMode = Visibility.Visible;
                    IsEnumerationMode = Visibility.Collapsed;
                }
                else if (attrib.Type == "real" || attrib.Type == "integer" || attrib.Type == "index" || attrib.Type == "angle")
                {
                    // All four numeric attribute types share the single "number" predicate and
                    // editor.
                    if ((DataContext as Condition).Predicate.Type != "number")
                    {
                        SelectedPredicate = NumberPredicate;
                    }
                    else
                    {
                        NumberPredicate = (DataContext as Condition).Predicate;
                        SelectedPredicate = NumberPredicate;
                    }
                    IsStringMode = Visibility.Collapsed;
                    IsBooleanMode = Visibility.Collapsed;
                    IsNumberMode = Visibility.Visible;
                    IsEnumerationMode = Visibility.Collapsed;
                }
                else if (attrib.Type == "enumeration")
                {
                    // Giving the combo the attribute itself lets it show that attribute's
                    // enumeration items.
                    EnumItemsComboBox.DataContext = attrib;
                    if ((DataContext as Condition).Predicate.Type != "enumeration")
                    {
                        SelectedPredicate = EnumerationPredicate;
                    }
                    else
                    {
                        EnumerationPredicate = (DataContext as Condition).Predicate;
                        SelectedPredicate = EnumerationPredicate;
                    }
                    IsStringMode = Visibility.Collapsed;
                    IsBooleanMode = Visibility.Collapsed;
                    IsNumberMode = Visibility.Collapsed;
                    IsEnumerationMode = Visibility.Visible;
                }
                else
                {
                    // Unrecognised attribute types hide every editor and leave the condition's
                    // predicate unchanged.
                    IsStringMode = Visibility.Collapsed;
                    IsNumberMode = Visibility.Collapsed;
                    IsBooleanMode = Visibility.Collapsed;
                    IsEnumerationMode = Visibility.Collapsed;
                }
            }
            else
            {
                // A path context with no target is treated like no selection.
                IsStringMode = Visibility.Collapsed;
                IsNumberMode = Visibility.Collapsed;
                IsBooleanMode = Visibility.Collapsed;
                IsEnumerationMode = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Defaults to null. Setting it is the only route by which this control changes the
        /// condition's Predicate.
        /// </summary>
        public static readonly DependencyProperty SelectedPredicateProperty
            = DependencyProperty.Register("SelectedPredicate", typeof(DrataZo.GameObjects.Behaviors.Predicate), typeof(Attribute),
            new UIPropertyMetadata(null, SelectedPredicate_PropertyChanged));

        public DrataZo.GameObjects.Behaviors.Predicate SelectedPredicate
        {
            get { return (DrataZo.GameObjects.Behaviors.Predicate)GetValue(SelectedPredicateProperty); }
            set { SetValue(SelectedPredicateProperty, value); }
        }

        /// <summary>
        /// Null values are ignored, so clearing SelectedPredicate never clears the condition's
        /// predicate. WPF runs this only when the value actually changes, so assigning the same
        /// predicate object again does not rewrite Condition.Predicate.
        /// </summary>
        public static void SelectedPredicate_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                ((sender as Attribute).DataContext as Condition).Predicate = e.NewValue as DrataZo.GameObjects.Behaviors.Predicate;
            }
        }

        /// <summary>
        /// The four mode properties default to Collapsed, so no editor shows until a parameter is
        /// chosen. The parameter handler leaves at most one of them Visible.
        /// </summary>
        public static readonly DependencyProperty IsStringModeProperty
            = DependencyProperty.Register("IsStringMode", typeof(Visibility), typeof(Attribute),
            new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility IsStringMode
        {
            get { return (Visibility)GetValue(IsStringModeProperty); }
            set { SetValue(IsStringModeProperty, value); }
        }

        public static readonly DependencyProperty IsNumberModeProperty
            = DependencyProperty.Register("IsNumberMode", typeof(Visibility), typeof(Attribute),
            new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility IsNumberMode
        {
            get { return (Visibility)GetValue(IsNumberModeProperty); }
            set { SetValue(IsNumberModeProperty, value); }
        }

        public static readonly DependencyProperty IsBooleanModeProperty
            = DependencyProperty.Register("IsBooleanMode", typeof(Visibility), typeof(Attribute),
            new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility IsBooleanMode
        {
            get { return (Visibility)GetValue(IsBooleanModeProperty); }
            set { SetValue(IsBooleanModeProperty, value); }
        }

        public static readonly DependencyProperty IsEnumerationModeProperty
            = DependencyProperty.Register("IsEnumerationMode", typeof(Visibility), typeof(Attribute),
            new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility IsEnumerationMode
        {
            get { return (Visibility)GetValue(IsEnumerationModeProperty); }
            set { SetValue(IsEnumerationModeProperty, value); }
        }

        /// <summary>
        /// Each of the four predicate fields starts as the constructor's template and is replaced
        /// by the condition's predicate whenever that predicate already matches the chosen
        /// attribute's kind.
        /// </summary>
        DrataZo.GameObjects.Behaviors.Predicate m_booleanPredicate;
        public DrataZo.GameObjects.Behaviors.Predicate BooleanPredicate
        {
            get { return m_booleanPredicate; }
            set { m_booleanPredicate = value; }
        }

        DrataZo.GameObjects.Behaviors.Predicate m_stringPredicate;
        public DrataZo.GameObjects.Behaviors.Predicate StringPredicate
        {
            get { return m_stringPredicate; }
            set { m_stringPredicate = value; }
        }

        DrataZo.GameObjects.Behaviors.Predicate m_numberPredicate;
        public DrataZo.GameObjects.Behaviors.Predicate NumberPredicate
        {
            get { return m_numberPredicate; }
            set { m_numberPredicate = value; }
        }

        DrataZo.GameObjects.Behaviors.Predicate m_enumerationPredicate;
        public DrataZo.GameObjects.Behaviors.Predicate EnumerationPredicate
        {
            get { return m_enumerationPredicate; }
            set { m_enumerationPredicate = value; }
        }

        /// <summary>
        /// Loaded can fire more than once, for example when the control is reloaded into the visual
        /// tree; only the first run adds the items.
        /// </summary>
        private void StringCombo_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            if (combo.Items.Count > 0)
            {
                return;
            }
            // Unlike the number operators, these entries are localized display strings.
            combo.Items.Add("contains".ToLocalizedString());
            combo.Items.Add("begins with".ToLocalizedString());
            combo.Items.Add("ends with".ToLocalizedString());
            combo.Items.Add("is".ToLocalizedString());
            combo.Items.Add("does not contain".ToLocalizedString());
            combo.Items.Add("does not begin with".ToLocalizedString());
            combo.Items.Add("does not end with".ToLocalizedString());
            combo.Items.Add("is not".ToLocalizedString());
        }

        private void NumberCombo_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            // Loaded comes again each time the view is shown; the items are added once.
            if (combo.Items.Count > 0)
            {
                return;
            }
            // The operators are stored as ConditionType as they stand, so they are not localized;
            // "==" comes first, as in the template (Number.xml).
            combo.Items.Add("==");
            combo.Items.Add("!=");
            combo.Items.Add("<");
            combo.Items.Add("<=");
            combo.Items.Add(">");
            combo.Items.Add(">=");
        }

        private void BooleanCombo_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            // Loaded comes again each time the view is shown; the items are added once.
            if (combo.Items.Count > 0)
            {
                return;
            }
            // "false" is added first, so it sits at index 0 and "true" at index 1.
            combo.Items.Add("false".ToLocalizedString());
            combo.Items.Add("true".ToLocalizedString());
        }

        private void EnumCombo_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combo = sender as ComboBox;
            // Loaded comes again each time the view is shown; the items are added once.
            if (combo.Items.Count > 0)
            {
                return;
            }
            // Enumeration values are offered only equality and inequality, localized like the
            // string operators.
            combo.Items.Add("is".ToLocalizedString());
            combo.Items.Add("is not".ToLocalizedString());
        }
    }
}
