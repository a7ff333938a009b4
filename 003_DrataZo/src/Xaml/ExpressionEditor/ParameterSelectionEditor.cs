using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls;
using DrataZo.Utility;
using System.ComponentModel;
using DrataZo.GameObjects;


//New attribute editor UI
namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for ParameterSelectionEditor.xaml
	/// </summary>
	public partial class ParameterSelectionEditor : UserControl
	{
		/// <summary>
		/// Creates a new editor
		/// </summary>
        public ParameterSelectionEditor()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Bound attribute property (settable by XAML)
        /// </summary>
        public static readonly DependencyProperty BoundAttributeProperty = DependencyProperty.Register("BoundAttribute",
            typeof(DrataZo.GameObjects.Attributes.Attribute), typeof(ParameterSelectionEditor), new UIPropertyMetadata(null, new PropertyChangedCallback(BoundAttribute_PropertyChanged)));
       
        /// <summary>
        /// The bound attribute
        /// </summary>
        public DrataZo.GameObjects.Attributes.Attribute BoundAttribute
        {
            get { return (DrataZo.GameObjects.Attributes.Attribute)GetValue(BoundAttributeProperty); }
            set { SetValue(BoundAttributeProperty, value); }
        }

        /// <summary>
        /// Sets the label of the attribute and contents handler being bound to.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void BoundAttribute_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A newly bound attribute always refreshes the display, so an empty Text clears the
            // previous content. Property changes are tracked on the newly bound attribute only.
            ParameterSelectionEditor editor = sender as ParameterSelectionEditor;
            DrataZo.GameObjects.Attributes.Attribute oldAttrib = e.OldValue as DrataZo.GameObjects.Attributes.Attribute;
            if (oldAttrib != null)
            {
                PropertyChangedEventManager.RemoveHandler(oldAttrib, editor.attrib_PropertyChanged, string.Empty);
            }
            if(e.NewValue != null && e.NewValue != DependencyProperty.UnsetValue)
            {
                DrataZo.GameObjects.Attributes.Attribute attrib = e.NewValue as DrataZo.GameObjects.Attributes.Attribute;
                PropertyChangedEventManager.AddHandler(attrib, editor.attrib_PropertyChanged, string.Empty);
                editor.attrib_PropertyChanged(sender, null); 
            }
            
        }

        #region IsReadOnlyMode
        /// <summary>
        /// Setting this to true will disable the display of the Clear button and the adorner.
        /// </summary>
        /// 
        public static readonly DependencyProperty IsReadOnlyModeProperty = DependencyProperty.Register(
            "IsReadOnlyMode",
            typeof(bool),
            typeof(ParameterSelectionEditor),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Setting this to true will disable the display of the Clear button and the adorner. 
        /// </summary>
        public bool IsReadOnlyMode
        {
            get { return (bool)GetValue(IsReadOnlyModeProperty); }
            set { SetValue(IsReadOnlyModeProperty, value); }
        }
        #endregion

        #region Events

        #region ParameterChanged

        /// <summary>
        /// ParameterChanged routed event
        /// </summary>
        public static readonly RoutedEvent ParameterChangedEvent = EventManager.RegisterRoutedEvent(
            "ParameterChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ParameterSelectionEditor));

        /// <summary>
        /// ParameterChanged event
        /// </summary>
        public event RoutedEventHandler ParameterChanged
        {
            add { AddHandler(ParameterChangedEvent, value); }
            remove { RemoveHandler(ParameterChangedEvent, value); }
        }

		/// <summary>
		/// Raises the ParameterChanged Event
		/// </summary>
        void RaiseParameterChangedEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(ParameterChangedEvent);
            RaiseEvent(args);
        }
        #endregion

        #region AdornerHiddenEvent

        /// <summary>
        /// AdornerHidden routed event
        /// </summary>
        public static readonly RoutedEvent AdornerHiddenEvent = EventManager.RegisterRoutedEvent(
            "AdornerHidden", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ParameterSelectionEditor));

        /// <summary>
        /// Raised when the attribute adorner is hidden
        /// </summary>
        public event RoutedEventHandler AdornerHidden
        {
            add { AddHandler(AdornerHiddenEvent, value); }
            remove { RemoveHandler(AdornerHiddenEvent, value); }
        }

        /// <summary>
        /// Raises the AdornerHiddenEvent event
        /// </summary>
        void RaiseAdornerHiddenEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(AdornerHiddenEvent);
            RaiseEvent(args);
        }
        #endregion

        #region AdornerShownEvent

        /// <summary>
        /// AdornerShown routed event
        /// </summary>
        public static readonly RoutedEvent AdornerShownEvent = EventManager.RegisterRoutedEvent(
            "AdornerShown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ParameterSelectionEditor));

        /// <summary>
        /// Raised when the attribute selection dialog is shown (used to monitor visibility for proper resizing/dragging)
        /// </summary>
        public event RoutedEventHandler AdornerShown
        {
            add { AddHandler(AdornerShownEvent, value); }
            remove { RemoveHandler(AdornerShownEvent, value); }
        }
        /// <summary>
        /// Raises the AdornerShown event
        /// </summary>
        void RaiseAdornerShownEvent()
        {
            RoutedEventArgs args = new RoutedEventArgs(AdornerShownEvent);
            RaiseEvent(args);
        }
        #endregion

        #endregion

        #region Adorners

        /// <summary>
        /// Currently selected editor (GOTFOCUS)
        /// </summary>
        static ParameterSelectionEditor s_selected;

        /// <summary>
        /// Currently Selected Editor (GotFocus)
        /// </summary>
        public static ParameterSelectionEditor Selected
        {
            get { return s_selected; }
            set { s_selected = value; }
        }



        /// <summary>
        /// Root adorner
        /// </summary>
        ParameterSelectionEditorAdornerControl m_expanded = null;

        /// <summary>
        /// Currently displayed root adorner
        /// </summary>
        public ParameterSelectionEditorAdornerControl Expanded
        {
            get { return m_expanded; }
            set { m_expanded = value; }
        }

        /// <summary>
        /// Is the current adorner expanded actually expanded
        /// </summary>
        bool m_isExpanded = false;

        /// <summary>
        /// Path context
        /// </summary>
        public DrataZo.GameObjects.IPathContext PathContext { get; private set; }

        #endregion

        #region UIEvents
		
		/// <summary>
		/// Sets bound attribute events to make the UI respond
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
			//We need to make sure we detect when the text changes so we can update our UI
			DrataZo.GameObjects.Attributes.Attribute attrib = BoundAttribute;
			if(attrib != null)
			{
				// This is a weak-event subscription with an empty property name, so every property
				// change on the attribute is delivered. Any earlier subscription is removed first,
				// and later bindings are tracked by BoundAttribute_PropertyChanged.
				PropertyChangedEventManager.RemoveHandler(attrib, attrib_PropertyChanged, string.Empty);
				PropertyChangedEventManager.AddHandler(attrib, attrib_PropertyChanged, string.Empty);
			}
        }

		/// <summary>
		/// Attribute value changed, so we inspect the text and highlight
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        void attrib_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the bound attribute rebuilds the displayed path from the
            // current text. An empty or null text clears the display and the PathContext.
            // ParameterChanged is raised in both cases, even when nothing visibly changed.
            if (BoundAttribute != null && !String.IsNullOrEmpty(BoundAttribute.Text))
            {
                PathContext = PathTree.GetPathContext(BoundAttribute.Text);
                InsertParameterControl(new ParameterControl(PathContext));

            }
            else
            {
                //no text, show placeholder text
                PathContext = null;
                MainContentTextBox.Document.Blocks.Clear();
            }
            RaiseParameterChangedEvent();
        }

        #endregion

        /// <summary>
        /// Hides the attribute browser
        /// </summary>
        public void HideAdorner()
        {
            if (m_expanded != null)
            {
                // Our adorner is stored in the owner of the parent.  Specifically, it's
                // in the binding panel.  Passing null will remove the adorner.

                // Close the singleton. 
                m_expanded.Owner = null;

                // Close and null-out are deferred at Background priority, so m_expanded stays
                // non-null until that callback runs. A ShowAdorner call made before then reuses
                // the old instance, and the callback later closes whatever m_expanded holds at
                // that moment.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // This re-check covers the case where an earlier queued callback already
                    // closed and cleared the adorner. Without it, two quick hides would call Close
                    // on null.
                    if (m_expanded != null)
                    {
                        m_expanded.Close();
                        m_expanded = null;
                    }
                }), System.Windows.Threading.DispatcherPriority.Background, null);
            }
            // The flag and the event are updated even when no adorner exists, so AdornerHidden can
            // fire without a matching AdornerShown.
            m_isExpanded = false;
            RaiseAdornerHiddenEvent();
        }

        /// <summary>
        /// Shows the attribute browser
        /// </summary>
        public void ShowAdorner()
        {
            // The browser is created once and then reused. Later calls only refresh its data
            // context and show it, so its position is fixed at the first show.
            if (m_expanded == null)
            {
                //set up position of parameter editing control
                // The adorner control is docked at the bottom of the parent window since
                // we want it to show over the toolbox.  Since the owner property is not
                // inherited, we need to use the owner of parent window instead of the
                // parent window itself.  Like the corresponding HideAdorner, we store the
                // adorner in the owner of the expression dialog.
                Window owner = UtilityMethods.GetVisualParent<Window>(this);
                // The editor's origin is converted to screen coordinates in device-independent
                // units, which is what Left/Top expect.
                Point p = this.TranslatePoint(new Point(0, 0), owner);
                PresentationSource source = PresentationSource.FromVisual(this);
                if (source != null && source.CompositionTarget != null)
                {
                    p = source.CompositionTarget.TransformFromDevice.Transform(this.PointToScreen(new Point(0, 0)));
                }
                // This drops the browser 32 units below the editor's top-left corner so it opens
                // under the text box. For example, an editor at (120, 40) on the screen places the
                // browser at (120, 72).
                p.Offset(0, 32);

                m_expanded = new ParameterSelectionEditorAdornerControl
                {
                    DataContext = this.DataContext,
                    Left = p.X,
                    Top = p.Y
                };
                // The owner is set after construction; Left/Top are already screen
                // coordinates. HideAdorner detaches it again by
                // assigning null here.
                m_expanded.Owner = owner;
                m_expanded.Host = this;

            }

            // We need to update the browser's DataContext, or else the dialog won't refresh 
            // with the new object name.
            if (MainPage.Instance.CurrentActor != null)
            {
                //if we're an actor
                m_expanded.AttributesBrowser.DataContext = MainPage.Instance.CurrentActor;
            }
            else
            {
                //we must be a behavior
                m_expanded.AttributesBrowser.DataContext = MainPage.Instance.CurrentPrototype; 
            }

            // AdornerShown is raised on every call, including re-shows of an existing browser.
            // Listeners may therefore see repeated shown events.
            m_expanded.Show();
            m_isExpanded = true;
            RaiseAdornerShownEvent();
        }
        
        /// <summary>
        /// Places the given parameter control as the only content of the rich text box
        /// </summary>
        /// <param name="target">Parameter control to set as new content</param>
        void InsertParameterControl(ParameterControl target)
        {
            InlineUIContainer containerElement = new InlineUIContainer(target);
            // Clearing first keeps exactly one paragraph holding one parameter element. Without
            // it, repeated updates would append duplicate paths.
            MainContentTextBox.Document.Blocks.Clear(); //always clear our existing blocks

            //set to the value of the attribute
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(containerElement);
            MainContentTextBox.Document.Blocks.Add(paragraph);
        }

		/// <summary>
		/// An attribute browser item has been clicked, so let's set our context and hide the editor
		/// </summary>
		/// <param name="context">Selected path from the browser</param>
		public void AttributeClicked(IPathContext context)
        {
            // Setting Text inside a single transaction makes the pick one undoable step. The
            // resulting property change then refreshes the display through attrib_PropertyChanged.
            using(DrataZo.Undo.UndoManager.BeginTransaction())
            {
                BoundAttribute.Text = context.Path;
            }
            // The browser is hidden only after the transaction is disposed, so the hide is not
            // part of the undo step.
            HideAdorner();
        }

		/// <summary>
		/// Got focus, so mark this editor as the selected one
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainContentTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only one editor kind holds selection at a time, so the folded expression editor's
            // selection is cleared here. Selected is static and is shared by all instances.
            ExpressionEditorFolded.Selected = null;
            Selected = this;
        }

		/// <summary>
		/// Made a mouse click, so mark this editor as the selected one
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MainContentTextBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse click also marks this editor as selected, the same as gaining focus.
            ExpressionEditorFolded.Selected = null;
            Selected = this;
        }

		/// <summary>
		/// Shows or hides an existing adorner along with the visibility of this control
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // We don't want to show the expression editor if we're hidden.  It doesn't work correctly.
            if (m_expanded != null)
            {
                // Becoming visible again re-shows the existing browser, and becoming hidden hides
                // it. This only happens when an adorner already exists, so visibility alone never
                // opens a browser.
                if ((bool)e.NewValue == true)
                {
                    ShowAdorner();
                }
                else
                {
                    HideAdorner();
                }
            }
        }
    }
}
