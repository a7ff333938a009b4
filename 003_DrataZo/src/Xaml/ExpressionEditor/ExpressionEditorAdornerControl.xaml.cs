/*
 * Shows a draggable window that hosts an expression editor and sends the edited expression back to
 * an ExpressionEditorFolded host. On Yes, the editor's document is flattened into an ordered list
 * of text pieces and embedded UI elements and passed to the host, after which the window hides
 * itself through the host. Yes and No both detach the host. Clicks in the attribute browser are
 * forwarded to the editor. The thumb moves the window and swaps between two custom cursors while
 * it is dragged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Markup;

namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for ExpressionEditorAdornerControl.xaml
	/// </summary>
	public partial class ExpressionEditorAdornerControl : Window
	{
		private ExpressionEditorFolded m_host;
		private Cursor m_handCursor;
		private Cursor m_grabbingCursor;
		private bool m_isDragging;
		public ExpressionEditorAdornerControl()
		{
			this.InitializeComponent();

			MainExpressionEditor.IsElementInExpanded = true;
			MainExpressionEditor.IsNotTextBound = true;


			// Both cursors are read from application resources once, and a missing resource stops
			// construction with an exception.
			System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream (new Uri ("Images/grab.cur", System.UriKind.Relative));
			this.m_handCursor = new Cursor (info.Stream);
			System.Windows.Resources.StreamResourceInfo info2 = Application.GetResourceStream (new Uri ("Images/grabbing.cur", System.UriKind.Relative));
			this.m_grabbingCursor = new Cursor (info2.Stream);
		}

		public ExpressionEditorFolded Host
		{
			get
			{
				return this.m_host;
			}
			set
			{
				this.m_host = value;
			}
		}

		private void YesButton_Click(object sender, RoutedEventArgs e)
		{
			List<Object> data = new List<Object> ();
			// An empty document still yields one empty string, so the host always gets at least
			// one item.
			if(MainExpressionEditor.MainContentTextBox.Document.Blocks.Count == 0)
			{
				data.Add(String.Empty);
			}

			// paraStep counts blocks so that every paragraph after the first marks its start with
			// a newline.
			int paraStep = 0;
			foreach (Block block in MainExpressionEditor.MainContentTextBox.Document.Blocks)
			{
				Paragraph par = block as Paragraph;
				if (par != null && par.Inlines.Count > 0)
				{
					int inlineStep = 0;
					foreach (var cur in par.Inlines)
					{
						// Before an embedded element the newline is a separate item, while for a
						// Run it is prefixed to the text, so paragraphs "a" and "b" give ["a",
						// "\nb"].
						if (cur is InlineUIContainer) {
							if (paraStep>0 && inlineStep == 0)
							{
								data.Add ("\n");
							}
							data.Add((cur as InlineUIContainer).Child);
						} else if (cur is Run) {
							if (paraStep>0 && inlineStep == 0)
							{
								data.Add (("\n" +(cur as Run).Text));
							} else {
								data.Add((cur as Run).Text);
							}
						}
						inlineStep++;
					}
				}
				else
				{
					// Empty paragraphs and non-paragraph blocks each contribute "0", and paraStep
					// still advances past them.
					data.Add ("0");
				}
				paraStep++;
			}
			// Without a host the collected data is dropped, and the host is cleared in either case
			// so a later click cannot reach a stale host.
			if (this.m_host != null)
			{
				this.m_host.SetAttributeValue (data);
				this.m_host.HideAdorner ();
			}
			this.m_host = null;
		}

		private void NoButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.m_host != null)
			{
				this.m_host.HideAdorner ();
			}
			this.m_host = null;
		}
		
		private void TrashButton_Click(object sender, RoutedEventArgs e)
		{
			MainExpressionEditor.MainContentTextBox.Document.Blocks.Clear ();
		}

		private void AttributesBrowser_AttributeClicked(Object sender, AttributeClickedEventArgs e)
		{
			this.MainExpressionEditor.AttributeClicked (e.PathContext);
		}

		private void AttributesBrowser_FunctionClicked(Object sender, FunctionClickedEventArgs e)
		{
			this.MainExpressionEditor.FunctionClicked (e.Function);
		}
		private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
		{
			// Moves the window by the thumb's drag offset.
			this.Left += e.HorizontalChange;
			this.Top += e.VerticalChange;
		}
		private void Thumb_MouseDown(object sender, MouseButtonEventArgs e)
		{
			this.m_isDragging = true;
		}
		private void Thumb_MouseUp(object sender, MouseButtonEventArgs e)
		{
			this.m_isDragging = false;
		}
		private void Thumb_QueryCursor(object sender, QueryCursorEventArgs e)
		{
			// While the mouse is held on the thumb the grabbing cursor shows, otherwise the hand
			// cursor shows.
			if (this.m_isDragging)
			{
				e.Cursor = this.m_grabbingCursor;
			}
			else
			{
				e.Cursor = this.m_handCursor;
			}
		}
	}
}
