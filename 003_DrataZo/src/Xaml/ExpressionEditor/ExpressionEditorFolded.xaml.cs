/*
 * Edits an attribute's value in a rich text box that holds text runs and inline parameter
 * controls, and opens a separate expanded editor window for larger edits. Setting BoundAttribute
 * subscribes to the attribute's change notifications and renders its expression or text into the
 * box. Later changes to the attribute's Value or Expression render it again. ShowAdorner builds
 * the expanded window around a deep clone of the attribute, and SetAttributeValue writes content
 * back inside an undo transaction. Copy, cut, paste and drag pass a List<object> of strings and
 * path tokens through GSClipboard. A static field links the editor a drag starts from to the
 * editor that receives the drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.GameObjects;

using DataFormats = System.Windows.DataFormats;
using IDataObject = System.Windows.IDataObject;
using DragEventArgs = System.Windows.DragEventArgs;
using Point = System.Windows.Point;
using PresentationCore = System.Windows.Media;
using System.Windows.Input;

namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for ExpressionEditorFolded.xaml
	/// </summary>
	public partial class ExpressionEditorFolded : UserControl, CustomControls.IReceiver
    {
		#region Construction

		public ExpressionEditorFolded()
		{
			InitializeComponent();
		}

		#endregion
				
		#region Properties                       

		public DrataZo.GameObjects.Attributes.Attribute BoundAttribute
		{
			get { return(DrataZo.GameObjects.Attributes.Attribute)GetValue(BoundAttributeProperty); }
			set { SetValue(BoundAttributeProperty, value); }
		}

		// Using a DependencyProperty as the backing store for BoundAttribute.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty BoundAttributeProperty =
			DependencyProperty.Register
			(
				"BoundAttribute",
				typeof( DrataZo.GameObjects.Attributes.Attribute ),
				typeof( ExpressionEditorFolded ),
				new UIPropertyMetadata( null,  new PropertyChangedCallback(BoundAttribute_PropertyChanged) )
			);

		/// <summary>
		/// Moves the weak change subscription from the old attribute to the new one. Only the
		/// current attribute can then trigger re-renders, and a replaced attribute does not keep
		/// this editor alive. The empty property name subscribes to every property, and
		/// attrib_PropertyChanged filters them. A new non-null attribute is rendered at once, while
		/// clearing the property to null leaves the previous content in the box.
		/// </summary>
		public static void BoundAttribute_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			ExpressionEditorFolded editor = sender as ExpressionEditorFolded;

            if (e.OldValue != null && e.OldValue != DependencyProperty.UnsetValue)
            {
				DrataZo.GameObjects.Attributes.Attribute oldAttrib = e.OldValue as DrataZo.GameObjects.Attributes.Attribute;
				if (oldAttrib != null)
				{
					PropertyChangedEventManager.RemoveHandler(oldAttrib, editor.attrib_PropertyChanged, String.Empty);
				}
			}

			if ( e.NewValue != null && e.NewValue != DependencyProperty.UnsetValue )
			{
				var newAttrib = e.NewValue as DrataZo.GameObjects.Attributes.Attribute;
				if (newAttrib != null)
				{
					PropertyChangedEventManager.AddHandler(newAttrib, editor.attrib_PropertyChanged, String.Empty);
					editor.RenderAttributeContent(newAttrib);
				}
			}
		}


		#endregion

		#region Dependency Properties
		public static readonly DependencyProperty IsReadOnlyModeProperty =
			DependencyProperty.Register
			(
				"IsReadOnlyMode",
				typeof(bool),
				typeof(ExpressionEditorFolded),
				new UIPropertyMetadata(false, new PropertyChangedCallback(IsReadOnlyMode_PropertyChanged))
			);
		public bool IsReadOnlyMode
		{
			get { return (bool)GetValue(IsReadOnlyModeProperty); }
			set { SetValue(IsReadOnlyModeProperty, value); }
		}		
		
		private static void IsReadOnlyMode_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			ExpressionEditorFolded editor = sender as ExpressionEditorFolded;
			// IsNotTextBound is true only for a read-only editor that is not the one inside the
			// expanded window. Read-only true with IsElementInExpanded false gives true, and the
			// expanded copy always gets false. IsElementInExpanded is a plain property, so
			// changing it alone does not recompute this value.
			editor.IsNotTextBound = editor.IsReadOnlyMode  && !editor.IsElementInExpanded;
		}

		public static readonly DependencyProperty IsNotTextBoundProperty =
			DependencyProperty.Register
			(
				"IsNotTextBound",
				typeof(bool),
				typeof(ExpressionEditorFolded),
				new UIPropertyMetadata(false)
			);
		public bool IsNotTextBound
		{
			get { return (bool)GetValue(IsNotTextBoundProperty); }
			set { SetValue(IsNotTextBoundProperty, value); }
		}
		#endregion

		#region Fields

		/// <summary>
		/// Marks the instance hosted inside the expanded window. It enables paste (CanPaste) and
		/// keeps a rendered expression editable (RenderAttributeContent).
		/// </summary>
		private bool m_isElementInExpanded = false;
		public bool IsElementInExpanded
		{
			get { return m_isElementInExpanded; }
			set { m_isElementInExpanded = value; }
		}

		/// <summary>
		/// The expanded window opened by ShowAdorner. It stays null until the first show and is set
		/// back to null by the deferred close in HideAdorner.
		/// </summary>
		private ExpressionEditorAdornerControl m_expanded = null;
		public ExpressionEditorAdornerControl Expanded
		{
			get { return m_expanded; }
			set { m_expanded = value; }
		}

		/// <summary>
		/// Static, so every editor shares one value.
		/// </summary>
		private static ExpressionEditorFolded s_selected;
		public static ExpressionEditorFolded Selected
		{
			get { return s_selected; }
			set { s_selected = value; }
		}

		/// <summary>
		/// True from ShowAdorner until HideAdorner. While it is set, losing keyboard focus does not
		/// raise UXFocusLost.
		/// </summary>
		private bool m_isExpanded = false;

		#endregion
		
		#region IReceiver Implementation
		public void HandleDrop(object sender, DragEventArgs e)
		{
            IDataObject data = e.Data;
            // Handled follows the result of HandleReceive, so a drop in any other format stays
            // unhandled for other handlers.
            e.Handled = HandleReceive(sender, e.OriginalSource, data, e.GetPosition(this), e.KeyStates);
		}

        public void CanPaste(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Paste is offered only in the editor hosted inside the expanded window.
            e.CanExecute = IsElementInExpanded;
        }

		public void HandlePaste(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
            System.Windows.IInputElement focused = Keyboard.FocusedElement;
            IDataObject data = GSClipboard.GetDataObject();
            // A paste command carries no drop position, so the current mouse position and empty
            // key states are passed, with the focused element as sender.
            e.Handled = HandleReceive(focused, e.OriginalSource, data, Mouse.GetPosition(this), System.Windows.DragDropKeyStates.None);
		}

        public bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, System.Windows.DragDropKeyStates keys)
        {
            // Only the structured format written by the copy methods is handled. Any other data
            // returns false so default handling can run.
            if (data.GetDataPresent(typeof(List<object>)))
            {
                List<object> structure = data.GetData(typeof(List<object>)) as List<object>;

                // Paste will be treated as whole operation
                MainContentTextBox.BeginChange();
                // Removing the selection first makes the inserted items replace it.
                DeleteCurrentSelection();
                for (int i = 0; i < structure.Count; i++)
                {
                    // Each item is inserted at the current caret, and the caret then moves past
                    // it, so the items keep their order. For example, ["a+", token, "*2"] becomes
                    // a run "a+", a parameter control, then a run "*2".
                    TextPointer pos = MainContentTextBox.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);
                    object item = structure[i];

                    if (item is string)
                    {
                        TextRange range = new TextRange(pos, pos);
                        range.Text = item as string;
                        MainContentTextBox.CaretPosition = range.End;
                    }
                    else if (item is PathTree.PathContextToken)
                    {
                        // A token holds only a path, so a new ParameterControl is built from the
                        // path context PathTree returns for it. Items of any other type are
                        // skipped.
                        ParameterControl target = new ParameterControl(PathTree.GetPathContext((item as PathTree.PathContextToken).Path));
                        InlineUIContainer parameterContainer = new InlineUIContainer(target, pos)
                        {
                            BaselineAlignment = System.Windows.BaselineAlignment.Center
                        };
                        MainContentTextBox.CaretPosition = parameterContainer.ElementEnd;
                    }

                }
                MainContentTextBox.EndChange();
               return true;
            }

            return false;

        }
		#endregion

		#region Data Access
		private void attrib_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Notifications for every property arrive here because of the empty-name subscription.
			// Only Value and Expression trigger a re-render, and nothing happens once
			// BoundAttribute is null.
			bool refresh = BoundAttribute != null && 
				(e.PropertyName == "Value" || e.PropertyName == "Expression");
			if (refresh)
			{
				RenderAttributeContent(BoundAttribute);
			}
		}
        #endregion
        #region Copying / Pasting
        private void MainContentTextBox_Copying(object sender, System.Windows.DataObjectCopyingEventArgs e)
        {
            // Remembers this editor as the source, so the matching Pasting in whichever editor
            // receives the data can remove the moved selection from here.
            s_dataObjectDragSource = this;
            GSClipboard.SetDataObject(GetCurrentSelectionStructure());
        }

        private void MainContentTextBox_Pasting(object sender, System.Windows.DataObjectPastingEventArgs e)
        {
            // With no recorded source, the text box's default paste proceeds.
            if (s_dataObjectDragSource == null)
            {
                e.Handled = false;
                return;
            }

            // Without Alt the content is moved and the source editor's selection is deleted.
            // Holding either Alt key keeps that selection, so the drop acts as a copy.
            if (!Keyboard.IsKeyDown(Key.RightAlt) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                s_dataObjectDragSource.DeleteCurrentSelection();       
            }
            // Cleared at once so a later paste cannot delete from the source a second time.
            s_dataObjectDragSource = null;

            System.Windows.IInputElement focused = Keyboard.FocusedElement;
            IDataObject data = GSClipboard.GetDataObject();
            e.Handled = HandleReceive(focused, e.OriginalSource, data, Mouse.GetPosition(this), System.Windows.DragDropKeyStates.None);

            if (e.Handled)
            {
                // Cancelling the command stops the text box from also inserting its own copy of
                // the data.
                e.CancelCommand();
            }
        }

        private void UserControl_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Acts only when an expanded window exists. The window is shown again when this
            // control becomes visible and closed when it is hidden.
            if (m_expanded != null)
            {
                if ((bool)e.NewValue)
                {
                    this.ShowAdorner();
                    return;
                }

                this.HideAdorner();
            }
        }

        private void Copy_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Puts the selection on GSClipboard in the structured format that HandleReceive reads.
            GSClipboard.SetDataObject(GetCurrentSelectionStructure());
        }

        private void Cut_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The structure is copied before the delete, so the selection being removed is what
            // reaches the clipboard.
            GSClipboard.SetDataObject(GetCurrentSelectionStructure());
            DeleteCurrentSelection();
        }

        private void DeleteCurrentSelection()
        {
            if (MainContentTextBox.Selection != null)
            {
                // Setting the text to empty removes everything in the range, embedded parameter
                // controls included.
                MainContentTextBox.Selection.Text = "";
            }
        }

        /// <summary>
        /// Strings are stored in List<object> as string;
        /// ParameterControls are stored in List<object> as PathTree.PathContextTokens
        /// </summary>
        /// <returns></returns>
        private List<object> GetCurrentSelectionStructure()
        {
            // Walks the selection one context position at a time from start to end. count is the
            // number of symbols still left before the end. A text run is cut to that length so
            // text beyond the selection is dropped, an embedded ParameterControl is stored by its
            // path context, and element boundaries add nothing. Selecting the single character "x"
            // gives count 1, the run is trimmed to "x", and the loop stops. An empty selection
            // just before text yields one empty string.
            List<object> selectionStructure = new List<object>();
            TextSelection selection = this.MainContentTextBox.Selection;
            TextPointer current = selection.Start.GetPositionAtOffset(0, LogicalDirection.Forward);
            TextPointer end = selection.End;
            int count;
            do
            {
                count = current.GetOffsetToPosition(end);
                TextPointerContext ctxt = current.GetPointerContext(LogicalDirection.Forward);
                if (ctxt == TextPointerContext.Text)
                {
                    string text = current.GetTextInRun(LogicalDirection.Forward);
                    // A negative count, reached by a step past the end, is clamped so the run
                    // becomes an empty string.
                    if (text.Length > count)
                    {
                        text = text.Substring(0, Math.Max(count, 0));
                    }
                    selectionStructure.Add(text);
                }
                else if (ctxt == TextPointerContext.EmbeddedElement)
                {
                    // For an embedded element the pointer's parent is its InlineUIContainer. Other
                    // embedded content is skipped.
                    InlineUIContainer uic = current.Parent as InlineUIContainer;
                    if (uic != null)
                    {
                        ParameterControl pc = uic.Child as ParameterControl;
                        if (pc != null)
                        {
                            selectionStructure.Add(new PathTree.PathContextToken(pc.PathContext));
                        }
                    }
                }
                // The loop runs at least once and stops after the step in which at most one symbol
                // remained.
                current = current.GetNextContextPosition(LogicalDirection.Forward);
            } while (count > 1);
            return selectionStructure;
        }
        #endregion

		#region Linkages to Adorner
        private void InsertParameterControl(ParameterControl target)
        {
            // The constructor inserts the container at the caret, and the caret is moved after it
            // so the next insert follows.
            InlineUIContainer container = new InlineUIContainer(target, MainContentTextBox.CaretPosition)
            {
                BaselineAlignment = System.Windows.BaselineAlignment.Center
            };

            MainContentTextBox.CaretPosition = container.ElementEnd;
        }

        private void InsertFunctionText(FunctionInfoAttribute target)
        {
            TextRange range = new TextRange(MainContentTextBox.CaretPosition, MainContentTextBox.CaretPosition);
            // Writes the function at the caret as its name followed by its placeholder variables
            // in parentheses, e.g. name "max" and placeholders "a, b" give "max(a, b)".
            range.Text = target.Data.Name + "(" + target.Data.PlaceholderVariables + ")";
        }

		public void AttributeClicked(DrataZo.GameObjects.IPathContext context)
		{
			InsertParameterControl(new ParameterControl(context));
		}
        public void FunctionClicked(FunctionInfoAttribute attribute)
        {
            InsertFunctionText(attribute);
        }

		public void HideAdorner()
        {
			// The owner is read before it is cleared so the deferred callback can reactivate that
			// window once the expanded one has closed.
			Window owner = m_expanded.Owner;
            m_expanded.Owner = null;

            // Closing is posted at Background priority, so it runs after the current input
            // handling. Until then m_expanded still refers to the window.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
       	        m_expanded.Close();
                m_expanded = null;
				owner.Activate();
            }), DispatcherPriority.Background, null);

            // The flag and AdornerHidden change immediately, before the deferred close has run.
            m_isExpanded = false;
            RaiseAdornerHiddenEvent();
        }

        public void ShowAdorner()
        {
            // Without an attribute there is nothing to edit, so no window opens and AdornerShown
            // is not raised.
            if (BoundAttribute == null)
            {
                return;
            }
            
			// The window is built once and reused by later calls until HideAdorner releases it.
			if (m_expanded == null)
			{
				Window owner = UtilityMethods.GetVisualParent<Window>(this);
				Point point = this.PointToScreen(new Point(0, 0));
				PresentationSource source = PresentationSource.FromVisual(this);
				if (source != null && source.CompositionTarget != null)
				{
					// PointToScreen gives device pixels, and TransformFromDevice turns them into
					// device-independent units for Left and Top. The window is placed 32 units
					// below the control's top-left corner. At 144 DPI, screen point (300, 150)
					// becomes (200, 100) and the window opens at (200, 132).
					point = source.CompositionTarget.TransformFromDevice.Transform(point);
				}
				point.Offset(0, 32);

				m_expanded = new ExpressionEditorAdornerControl()
				{
					DataContext = DataContext,
					Left = point.X,
					Top = point.Y
				};
				// Setting the owning window keeps the expanded window above it.
				m_expanded.Owner = owner;

				// The expanded editor works on a deep clone, so edits there do not change the
				// bound attribute directly.
				DrataZo.GameObjects.Attributes.Attribute clone = BoundAttribute.DeepClone();
				// A plain attribute whose text is "0" opens with an empty box.
				if (clone.Expression == null && clone.Text == "0")
				{
					clone.Text = string.Empty;
				}
            
				m_expanded.MainExpressionEditor.BoundAttribute = clone;
				m_expanded.Host = this;
			}

            // Runs on every show, so the attribute browser points at the current actor, or at the
            // current prototype when no actor is set.
            m_expanded.AttributesBrowser.DataContext = MainPage.Instance.CurrentActor != null ? MainPage.Instance.CurrentActor : (object)MainPage.Instance.CurrentPrototype;
            m_expanded.Show();

            m_isExpanded = true;
            RaiseAdornerShownEvent();
            return;

        }

        public void SetAttributeValue(List<object> content)
        {
            // Cleared before writing. This method sets it again only when the write reports that
            // the content was stored as text.
            IsReadOnlyMode = false;
            bool isText;
            // The write happens inside one undo transaction, which ends when the using block
            // disposes it.
            using (UndoManager.BeginTransaction())
            {
                BoundAttribute.SetExpressionOrText(content, out isText);
            }
            if (isText)
            {
                IsReadOnlyMode = true;
            }
        }

        private void RenderAttributeContent(DrataZo.GameObjects.Attributes.Attribute attribute)
        {
			if (attribute == null)
			{
				return;
			}

            // The box is rebuilt from scratch into a single paragraph on every render.
            MainContentTextBox.Document.Blocks.Clear();
            var paragraph = new System.Windows.Documents.Paragraph();
            
            if (attribute.Expression != null)
            {
                // An expression is read-only in the folded editor and editable in the expanded
                // one.
                IsReadOnlyMode = !IsElementInExpanded;
                List<object> content = attribute.Expression.GetObjectContent() as List<object>;
                foreach (object o in content)
                {
                    // Exact type checks decide each item. Strings become runs, ParameterControls
                    // become inline containers, and any other item is skipped.
                    if (o.GetType() == typeof(string))
                    {
                        paragraph.Inlines.Add(new Run(o as String));
                    }
                    else if (o.GetType() == typeof(ParameterControl))
                    {
                        ParameterControl control = o as ParameterControl;
                        // A WPF element can have only one parent, so a control still held by an
                        // earlier container is detached before it is wrapped again.
                        if (control.Parent != null)
                        {
                           ((InlineUIContainer)control.Parent).Child = null;
                        }
                        paragraph.Inlines.Add(new InlineUIContainer(control)
                        {
                           BaselineAlignment = System.Windows.BaselineAlignment.Center
                        });
                    }
                }
            }
            else
            {
                // Without an expression the raw text is shown in one run, and the read-only mode
                // is left as it was.
                paragraph.Inlines.Add(new Run(attribute.Text));
            }
            
            MainContentTextBox.Document.Blocks.Add(paragraph);

        }
#endregion

		#region Edit Events
		private void MainContentTextBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Raised from the tunnelling preview, so parents hear of the focus change before the
			// text box acts on it.
			this.RaiseUXFocusGainedEvent();
		}

		
		private void MainContentTextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// While the expanded window is open, focus moving away does not count as leaving, so
			// listeners keep their focused state.
			if (!m_isExpanded)
			{
				RaiseUXFocusLostEvent();
			}
		}

		#endregion

		#region AdornerShown Event

		/// <summary>
		/// Bubbling routed events let containing controls react, for example by recolouring a
		/// border, without holding a reference to this editor.
		/// </summary>
		public static readonly RoutedEvent AdornerShownEvent = EventManager.RegisterRoutedEvent(
					"AdornerShown",
					RoutingStrategy.Bubble,
					typeof(RoutedEventHandler),
					typeof(ExpressionEditorFolded));

		public event RoutedEventHandler AdornerShown
		{
			add { AddHandler(AdornerShownEvent, value); }
			remove { RemoveHandler(AdornerShownEvent, value); }
		}

		private void RaiseAdornerShownEvent()
		{
			RoutedEventArgs shownArgs = new RoutedEventArgs(ExpressionEditorFolded.AdornerShownEvent);
			RaiseEvent(shownArgs);
		}

		#endregion

		#region AdornerHidden Event

		public static readonly RoutedEvent AdornerHiddenEvent = EventManager.RegisterRoutedEvent(
			"AdornerHidden",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(ExpressionEditorFolded));

		public event RoutedEventHandler AdornerHidden
		{
			add { AddHandler(AdornerHiddenEvent, value); }
			remove { RemoveHandler(AdornerHiddenEvent, value); }
		}

		private void RaiseAdornerHiddenEvent()
		{
			RoutedEventArgs hiddenArgs = new RoutedEventArgs(ExpressionEditorFolded.AdornerHiddenEvent);
			RaiseEvent(hiddenArgs);
		}

		#endregion

		#region UXFocusGained

		public static readonly RoutedEvent UXFocusGainedEvent = EventManager.RegisterRoutedEvent(
			"UXFocusGained",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(ExpressionEditorFolded));

		public event RoutedEventHandler UXFocusGained
		{
			add { AddHandler(UXFocusGainedEvent, value); }
			remove { RemoveHandler(UXFocusGainedEvent, value); }
		}

		private void RaiseUXFocusGainedEvent()
		{
			RoutedEventArgs focusArgs = new RoutedEventArgs(ExpressionEditorFolded.UXFocusGainedEvent);
			RaiseEvent(focusArgs);
		}
		#endregion

		#region UXFocusLost
		
		public static readonly RoutedEvent UXFocusLostEvent = EventManager.RegisterRoutedEvent(
			"UXFocusLost",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(ExpressionEditorFolded));

		public event RoutedEventHandler UXFocusLost
		{
			add { AddHandler(UXFocusLostEvent, value); }
			remove { RemoveHandler(UXFocusLostEvent, value); }
		}

		private void RaiseUXFocusLostEvent()
		{
			RoutedEventArgs focusArgs = new RoutedEventArgs(ExpressionEditorFolded.UXFocusLostEvent);
			RaiseEvent(focusArgs);
		}
		#endregion

        /// <summary>
        /// Shared by all editors. Copying sets it in the editor the data came from, and Pasting
        /// reads and clears it in the editor receiving the data, which may be a different instance.
        /// </summary>
        private static ExpressionEditorFolded s_dataObjectDragSource = null;
    }
}
