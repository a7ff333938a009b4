namespace DrataZo.Xaml.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for NoteEdit.xaml
    /// </summary>
    public partial class NoteEdit
    {
        #region -- Public Events --

        public delegate void LostEditFocusEventHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// The text confirmed event that is raised when the text box loses focus or
        /// return is pressed.
        /// </summary>
        public event RoutedEventHandler TextConfirmed
        {
            add { AddHandler(TextConfirmedEvent, value); }
            remove { RemoveHandler(TextConfirmedEvent, value); }
        }

        /// <summary>
        /// The event that gets raised when the control loses focus.
        /// </summary>
        public event RoutedEventHandler LostEditFocus
        {
            add { AddHandler(LostEditFocusEvent, value); }
            remove { RemoveHandler(LostEditFocusEvent, value); }
        }

        #endregion

        #region -- Public Dependency Properties --

        /// <summary>
        /// The text property which sets/gets the text value of the control.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty;

        /// <summary>
        /// The text property which sets/gets the text value of the control.
        /// This is a dependency property.
        /// </summary>
        public string Text
        {
            get => (string) GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The default text property which sets/gets the default text of the control.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register(
            "DefaultText",
            typeof(string),
            typeof(NoteEdit),
            new UIPropertyMetadata(""));

        /// <summary>
        /// Gets/sets the default text to show when the text property is an empty
        /// string.
        /// This is a dependency property.
        /// </summary>
        public string DefaultText
        {
            get => (string) GetValue(DefaultTextProperty);
            set => SetValue(DefaultTextProperty, value);
        }

        /// <summary>
        /// Gets/sets the text alignment.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register(
                "TextAlignment",
                typeof(TextAlignment),
                typeof(NoteEdit),
                new UIPropertyMetadata(TextAlignment.Left));

        /// <summary>
        /// Gets/set the text alignment.
        /// This is a dependency property.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get => (TextAlignment) GetValue(TextAlignmentProperty);
            set => SetValue(TextAlignmentProperty, value);
        }

        /// <summary>
        /// The block style property.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BlockStyleProperty =
            DependencyProperty.Register(
                "BlockStyle",
                typeof(Style),
                typeof(NoteEdit),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets/sets the block style.
        /// This is a dependency property.s
        /// </summary>
        public Style BlockStyle
        {
            get => (Style) GetValue(BlockStyleProperty);
            set => SetValue(BlockStyleProperty, value);
        }

        /// <summary>
        /// The box style property.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty BoxStyleProperty =
            DependencyProperty.Register(
                "BoxStyle",
                typeof(Style),
                typeof(NoteEdit),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Sets/gets the box style.
        /// This is a dependency property.
        /// </summary>
        public Style BoxStyle
        {
            get => (Style) GetValue(BoxStyleProperty);
            set => SetValue(BoxStyleProperty, value);
        }

        /// <summary>
        /// Gets/sets the text wrapping property.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register(
                "TextWrapping",
                typeof(TextWrapping),
                typeof(NoteEdit),
                new UIPropertyMetadata(
                    TextWrapping.WrapWithOverflow,
                    OnTextWrappingChanged));

        /// <summary>
        /// Gets/sets the text wrapping property.
        /// This is a dependency property.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get => (TextWrapping) GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }

        /// <summary>
        /// Only runs when the value differs from WrapWithOverflow. That default matches what both
        /// inner elements hardcode in XAML, so they stay in step either way.
        /// </summary>
        private static void OnTextWrappingChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var textBlock = (NoteEdit) sender;
            if (textBlock == null)
            {
                return;
            }

            var val = (TextWrapping) e.NewValue;
            textBlock.TextBoxEdit.TextWrapping = val;
            textBlock.TextBlockDisplay.TextWrapping = val;
        }

        /// <summary>
        /// Gets/sets the maximum length of the string.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(
                "MaxLength",
                typeof(int),
                typeof(NoteEdit));

        /// <summary>
        /// Gets/sets the maximum length of the string.
        /// This is a dependency property.
        /// </summary>
        public int MaxLength
        {
            get => (int) GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// Gets/sets the vertical scroll bar visibility of the text box.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty
            = DependencyProperty.Register(
                "VerticalScrollBarVisibility",
                typeof(ScrollBarVisibility),
                typeof(NoteEdit),
                new UIPropertyMetadata(
                    ScrollBarVisibility.Hidden,
                    OnVerticalScrollBarVisibilityChanged));

        /// <summary>
        /// Gets/sets the vertical scroll bar visibility of the text box.
        /// This is a dependency property.
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get => (ScrollBarVisibility) GetValue(VerticalScrollBarVisibilityProperty);
            set => SetValue(VerticalScrollBarVisibilityProperty, value);
        }

        /// <summary>
        /// The callback only fires on a change from Hidden, which the inner TextBox also hardcodes.
        /// </summary>
        private static void OnVerticalScrollBarVisibilityChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as NoteEdit;
            if (textBlock == null)
            {
                return;
            }

            var val = (ScrollBarVisibility) e.NewValue;
            textBlock.TextBoxEdit.VerticalScrollBarVisibility = val;
        }

        /// <summary>
        /// Gets/sets the horizontal scroll bar visibility of the text box.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register(
                "HorizontalScrollBarVisibility",
                typeof(ScrollBarVisibility),
                typeof(NoteEdit),
                new UIPropertyMetadata(OnHorizontalScrollBarVisiblityChanged));

        /// <summary>
        /// Gets/sets the horizontal scroll bar visibility of the text box.
        /// This is a dependency property.
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get => (ScrollBarVisibility) GetValue(HorizontalScrollBarVisibilityProperty);
            set => SetValue(HorizontalScrollBarVisibilityProperty, value);
        }

        /// <summary>
        /// Unlike the other forwarders, this one has no default value. The inner TextBox keeps its
        /// own setting until this property is first changed.
        /// </summary>
        private static void OnHorizontalScrollBarVisiblityChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var textBlock = sender as NoteEdit;
            if (textBlock == null)
            {
                return;
            }

            var val = (ScrollBarVisibility) e.NewValue;
            textBlock.TextBoxEdit.HorizontalScrollBarVisibility = val;
        }

        /// <summary>
        /// The edit mode property that determines if the control is being edited.
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty EditModeProperty = DependencyProperty.Register(
            "EditMode", typeof(bool), typeof(NoteEdit), new UIPropertyMetadata(false, OnEditModeChanged)
        );

        /// <summary>
        /// Gets/sets the edit mode.
        /// This is a dependency property.
        /// </summary>
        public bool EditMode
        {
            get => (bool) GetValue(EditModeProperty);
            set => SetValue(EditModeProperty, value);
        }

        /// <summary>
        /// The box is made visible before it is focused, because a collapsed element cannot take
        /// keyboard focus. SelectAll lets typing replace the whole text. Setting EditMode to its
        /// current value does not run this callback.
        /// </summary>
        private static void OnEditModeChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is not NoteEdit textBlock)
            {
                return;
            }

            if (textBlock.EditMode)
            {
                textBlock.TextBoxEdit.Visibility = Visibility.Visible;
                textBlock.TextBlockDisplay.Visibility = Visibility.Collapsed;
                Keyboard.Focus(textBlock.TextBoxEdit);
                textBlock.TextBoxEdit.SelectAll();
            }
            else
            {
                textBlock.TextBoxEdit.Visibility = Visibility.Collapsed;
                textBlock.TextBlockDisplay.Visibility = Visibility.Visible;
                textBlock.TextBoxEdit.Select(0, 0);
            }
        }

        /// <summary>
        /// Gets / sets the inner text box's max lines property.
        /// This is a dependency proeprty.
        /// </summary>
        public static readonly DependencyProperty MaxLinesProperty = DependencyProperty.Register(
            "MaxLines", typeof(int), typeof(NoteEdit), new UIPropertyMetadata(1, OnMaxLinesChanged)
        );

        /// <summary>
        /// Gets/sets the inner text box's max lines property.
        /// This is a dependency property.
        /// </summary>
        public int MaxLines
        {
            get => (int) GetValue(MaxLinesProperty);
            set => SetValue(MaxLinesProperty, value);
        }

        /// <summary>
        /// The default of 1 matches the inner TextBox's XAML MaxLines, so nothing is forwarded
        /// until another value is set.
        /// </summary>
        private static void OnMaxLinesChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (sender is not NoteEdit textBlock)
            {
                return;
            }

            textBlock.TextBoxEdit.MaxLines = (int) e.NewValue;
        }

        /// <summary>
        /// Gets/sets click type for changing into edit mode
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty ClickTypeProperty = DependencyProperty.Register(
            "ClickType", typeof(ClickType), typeof(NoteEdit),
            new UIPropertyMetadata(ClickType.Double));

        /// <summary>
        /// Gets/sets click type for changing into edit mode
        /// This is a dependency property.
        /// </summary>
        public ClickType ClickType
        {
            get => (ClickType) GetValue(ClickTypeProperty);
            set => SetValue(ClickTypeProperty, value);
        }

        /// <summary>
        /// Gets/sets edit enabled
        /// This is a dependency property.
        /// </summary>
        public static readonly DependencyProperty EditEnabledProperty = DependencyProperty.Register(
            "EditEnabled", typeof(bool), typeof(NoteEdit),
            new UIPropertyMetadata(true, OnEditEnabled));

        public bool EditEnabled
        {
            get => (bool) GetValue(EditEnabledProperty);
            set => SetValue(EditEnabledProperty, value);
        }

        private static void OnEditEnabled(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region -- Public Routed Events - Confirm, LostEditorFocus --

        /// <summary>
        /// The text confirmed event.
        /// </summary>
        public static readonly RoutedEvent TextConfirmedEvent = EventManager.RegisterRoutedEvent(
            "TextConfirmed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NoteEdit)
        );

        /// <summary>
        /// The lost edit focus event.
        /// </summary>
        public static readonly RoutedEvent LostEditFocusEvent = EventManager.RegisterRoutedEvent(
            "LostEditFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NoteEdit)
        );

        #endregion

        /// <summary>
        /// Text is registered here, not inline, so that outside bindings to it are two-way by
        /// default and push every keystroke to the source. Static field initializers run before
        /// this body, so the other properties are registered first.
        /// </summary>
        static NoteEdit()
        {
            var textProp = new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            TextProperty = DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(NoteEdit),
                textProp);
        }

        public NoteEdit()
        {
            InitializeComponent();
        }

        #region -- Events - OnClick, OnLostFocus, OnTextBoxLostKBFocus, TextBoxEdit_KeyUp_Enter --

        /// <summary>
        /// Wired to PreviewMouseDown on the root. It ignores clicks while editing, so the text box
        /// gets them for caret placement. With ClickType.Double only a second click counts, while
        /// any other ClickType accepts any click count.
        /// </summary>
        private void OnClick(object sender, MouseButtonEventArgs e)
        {
            if (EditMode)
            {
                return;
            }

            if ((e.ClickCount != 2 && ClickType == ClickType.Double) || !EditEnabled)
            {
                return;
            }

            var tb = (NoteEdit) sender;
            Focus();
            tb.EditMode = true;
            // Handling the preview event keeps this click from also reaching the inner elements.
            e.Handled = true;
        }

        /// <summary>
        /// LostFocus bubbles up from the inner TextBox too, so TextConfirmed can be raised
        /// alongside the keyboard-focus handler. TextConfirmed handlers must tolerate repeated
        /// confirmation for one edit.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            RaiseTextConfirmedEvent();
            EditMode = false;
        }

        /// <summary>
        /// Confirmation is raised before LostEditFocus, and both are raised while EditMode is still
        /// true.
        /// </summary>
        private void OnTextBoxLostKBFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RaiseTextConfirmedEvent();
            RaiseLostEditFocusEvent();
            EditMode = false;
        }

        /// <summary>
        /// Only Return ends editing; other keys leave edit mode on.
        /// </summary>
        private void TextBoxEdit_KeyUp_Enter(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }

            RaiseTextConfirmedEvent();
            EditMode = false;
        }

        #endregion

        #region -- Private Methods - RaiseTextConfirmedEvent, RaiseLostEditFocusEvent --

        private void RaiseTextConfirmedEvent()
        {
            var newEventArgs = new RoutedEventArgs(TextConfirmedEvent);
            RaiseEvent(newEventArgs);
        }

        private void RaiseLostEditFocusEvent()
        {
            var newEventArgs = new RoutedEventArgs(LostEditFocusEvent);
            RaiseEvent(newEventArgs);
        }

        #endregion
    }
}
