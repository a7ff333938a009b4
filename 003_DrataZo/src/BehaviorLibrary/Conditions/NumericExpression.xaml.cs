/*
 * Edits a numeric comparison condition: a subject predicate on the left and a predicate on the
 * right, both expected to have Type "number". The constructor reads both templates from XML
 * resources while the undo manager ignores changes. Each property getter inspects the DataContext
 * Condition. If the matching predicate is not numeric, the getter reads a fresh template and
 * writes it into the condition; otherwise it adopts the existing predicate. Reading either
 * property can therefore change the condition. The operator combo box is filled once.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Undo;
using Condition = DrataZo.GameObjects.Behaviors.Condition;

namespace DrataZo.BehaviorLibrary.Conditions
{
	/// <summary>
    /// Interaction logic for NumericExpression.xaml
    /// </summary>
    public partial class NumericExpression : UserControl
    {
        /// <summary>
        /// Both fields are only caches. With a DataContext set, every getter call overwrites them
        /// from the condition or from a fresh template.
        /// </summary>
        SubjectPredicate m_lhsPredicate;
        DrataZo.GameObjects.Behaviors.Predicate m_rhsPredicate;

        public NumericExpression()
        {
            InitializeComponent();
            using (UndoManager.IgnoreChanges())
            {
                m_rhsPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/Number.xml");
                m_lhsPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.SubjectPredicate>("BehaviorLibrary/AttributeConditionPredicateXML/NumberSubject.xml");
            }
        }

        public DrataZo.GameObjects.Behaviors.SubjectPredicate LHSPredicate
        {
            // A non-numeric subject predicate is replaced on every read, each time by a newly read
            // template. The assignment to the condition happens after the IgnoreChanges scope has
            // ended. With no DataContext, the cached field is returned unchanged.
            get
            {
                if (DataContext != null)
                {
                    if ((DataContext as Condition).SubjectPredicate.Type != "number")
                    {
                        using (UndoManager.IgnoreChanges())
                        {
                            m_lhsPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.SubjectPredicate>("BehaviorLibrary/AttributeConditionPredicateXML/NumberSubject.xml");
                        }
                        (DataContext as Condition).SubjectPredicate = m_lhsPredicate;
                    }
                    else
                    {
                        m_lhsPredicate = (DataContext as Condition).SubjectPredicate;
                    }
                }
                return m_lhsPredicate;
            }
            // The setter changes only the cache. The next get with a DataContext overwrites it and
            // never stores this value in the condition.
            set { m_lhsPredicate = value; }
        }
        public DrataZo.GameObjects.Behaviors.Predicate RHSPredicate
        {
            // Works like the LHSPredicate getter, but checks and replaces Condition.Predicate
            // using the Number.xml template that the Attribute control also uses.
            get
            {
                if (DataContext != null)
                {
                    if ((DataContext as Condition).Predicate.Type != "number")
                    {
                        using (UndoManager.IgnoreChanges())
                        {
                            m_rhsPredicate = Serializer.ReadXmlResource<DrataZo.GameObjects.Behaviors.Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/Number.xml");
                        }
                        (DataContext as Condition).Predicate = m_rhsPredicate;
                    }
                    else
                    {
                        m_rhsPredicate = (DataContext as Condition).Predicate;
                    }
                }
                return m_rhsPredicate;
            }
            set { m_rhsPredicate = value; }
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
    }
}
