/*
 * Shows actor prototypes grouped under tags in a tree, and handles drops and selection for that
 * tree. When the page's data context becomes a Game, the tree and toolbar share a new
 * ActorLibraryViewModel, which every later drop, copy and tag action goes through. HandleReceive
 * turns dropped image files, image resources, actors and tree nodes into new actors, image
 * changes, moves or copies. Tree selection and MainPage's current prototype are kept in step both
 * ways, and the shared mForcePrototypeChange flag stops each side from reacting to changes the
 * other side just made. A text box with placeholder text adds new tags.
 */
using System;
using DrataZo.GameObjects;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Library;
using DrataZo.Xaml.CustomControls;
using DrataZo.Utility;
using System.Windows.Media;
using DrataZo.GameObjects.Resources;


namespace DrataZo.Xaml.Library
{
    public partial class ActorLibrary : ReceiverPage
    {
        /// <summary>
        /// Only a Game or null changes anything; any other data context value leaves the tree and
        /// toolbar bound as they were.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Game)
            {
                // A fresh view model is built on each new Game, and the toolbar is bound to the
                // same instance, so its commands act on what the tree shows.
                TreeViewActors.DataContext = new ActorLibraryViewModel();
                m_toolBar.DataContext = TreeViewActors.DataContext;
            }
            else if (e.NewValue == null)
            {
                TreeViewActors.DataContext = null;
                m_toolBar.DataContext = null;
            }
        }

        public ActorLibrary()
		{
            InitializeComponent();
            // Changes to MainPage's current prototype made elsewhere reach the tree through
            // PrototypeChanged.
            MainPage.Instance.CurrentPrototypeChanged += new PropertyChangedEventHandler(PrototypeChanged);
        }

		// Event Handlers
		private void OnAddItem(Object sender, RoutedEventArgs e)
        {
            // Every node is expanded again after the tree's items change.
            TreeViewActors.AddItem();
            TreeViewActors.ExpandNodeAll();
        }

		private void OnRemoveItem(Object sender, RoutedEventArgs e)
        {
            TreeViewActors.RemoveSelectedItems();
            TreeViewActors.ExpandNodeAll();
        }

        /// <summary>
        /// First finds out whether the drop landed on a node holding an actor, then checks data
        /// formats in a fixed order: FileDrop, ImageResource, ActorViewModel, ActorTagViewModel,
        /// Actor. It returns false only when a part needed for a node move is missing. It returns
        /// true in every other case, including when no format matched.
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
        {
            //look for a treeview node
            TreeViewItem node = UtilityMethods.GetVisualParent<TreeViewItem>(originalSource);
            // True only when the node under the pointer has an ActorViewModel header with a
            // non-null Actor; image drops then change that actor's image instead of creating a new
            // actor.
            bool isActorTypeSelected = false;
            Actor selectedActor = null;
            if (node != null)
            {
                ActorViewModel avm = node.Header as ActorViewModel;
                if (avm != null)
                {
                    selectedActor = avm.Actor;
                    if (selectedActor != null)
                    {
                        isActorTypeSelected = true;
                    }
                }
            }

            if (data.GetDataPresent("FileDrop"))
            {
                string[] files = data.GetData("FileDrop") as string[];

                if (files != null)
                {
                    foreach (string file in files)
                    {
                        // The extension match ignores case, so a file ending in ".PNG"
                        // matches the same branch as ".png".
                        if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                        {
                            // PNG files are copied into the project folder first, and the resource
                            // points at the copy; the formats in the next branch keep the original
                            // path.
                            string path = ProjectManager.Instance.CopyImageFileToProjectFolder(file);
                            ImageResource newImage = new ImageResource(path);
                            ProjectManager.Instance.Images.Add(newImage);

                            if (isActorTypeSelected)
                            {
                                selectedActor.SetImage(newImage);
                            }
                            else
                            {
                                ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                                if (alvm != null)
                                {
                                    // Dropping three PNG files on a blank part of the tree adds
                                    // three default actors, one for each new image Name.
                                    alvm.AddDefaultActor(newImage.Name);
                                }
                            }
                        }
                        else if (file.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || 
                            file.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) ||
                            file.EndsWith(".gif", StringComparison.OrdinalIgnoreCase) ||
                            file.EndsWith(".tiff", StringComparison.OrdinalIgnoreCase) ||
                            file.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) ||
                            file.EndsWith(".wdp", StringComparison.OrdinalIgnoreCase))
                        {
                            ImageResource newImage = new ImageResource(file);
                            ProjectManager.Instance.Images.Add(newImage);

                            if (isActorTypeSelected)
                            {
                                selectedActor.SetImage(newImage);
                            }
                            else
                            {
                                ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                                if (alvm != null)
                                {
                                    alvm.AddDefaultActor(newImage.Name);
                                }
                            }
                        }
                    }
                }
            }
            else if (data.GetDataPresent(typeof(ImageResource)))
            {
                // An ImageResource dragged in is used as it is and is not added to
                // ProjectManager.Images again.
                ImageResource newImage = data.GetData(typeof(ImageResource)) as ImageResource;
                if (isActorTypeSelected)
                {
                    if (newImage != null)
                    {
                        selectedActor.SetImage(newImage);
                    }
                }
                else
                {
                    ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                    if (alvm != null && newImage != null)
                    {
                        alvm.AddDefaultActor(newImage.Name);
                    }
                }
            }
            else if (data.GetDataPresent(typeof(ActorViewModel)))
            {
                FrameworkElement fe = originalSource as FrameworkElement;
                if (fe == null)
                {
                    return false;
                }
                ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                if (alvm == null)
                {
                    return false;
                }

                // The target is whatever is bound under the pointer, such as a tag, an actor or
                // something else; MoveItem receives it unchanged.
                object target = fe.DataContext;

                ActorViewModel actorVM = data.GetData(typeof(ActorViewModel)) as ActorViewModel;
                if (actorVM == null)
                {
                    return false;
                }

                Actor actor = actorVM.Actor;
                if (actor == null)
                {
                    return false;
                }

                // Equality means Alt alone: with Alt+Shift the actor is moved instead. A copy gets
                // a deep clone, the next copy name, its own prototype entry, and the target tag if
                // it was dropped on a tag node.
                if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    actor = Actor.DeepClone(actor);
                    actor.Name.Text = UtilityMethods.NextCopyName(actor.Name.Text, UtilityMethods.NextNameMode.Prototypes);
                    ProjectManager.Instance.Game.AddPrototype(actor);
					if ((target is ActorTagViewModel)) {
						actor.Tags.Add((target as ActorTagViewModel).Name);
                    }
                }
                else
                {
                    alvm.MoveItem(actorVM, target);
                }
            }
            else if (data.GetDataPresent(typeof(ActorTagViewModel)))
            {
                FrameworkElement fe = originalSource as FrameworkElement;
                if (fe == null)
                {
                    return false;
                }
                ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                if (alvm == null)
                {
                    return false;
                }

                ActorTagViewModel actorTagVM = data.GetData(typeof(ActorTagViewModel)) as ActorTagViewModel;
                if (actorTagVM == null)
                {
                    return false;
                }
                // The dragged tag is moved relative to whatever the element under the pointer is
                // bound to.
                object target = fe.DataContext;
                alvm.MoveItem(actorTagVM, target);
            }
            else if (data.GetDataPresent(typeof(Actor))) 
		    {
                // A dragged Actor is always pasted as a new prototype, wherever it is dropped.
                Actor actor = data.GetData(typeof(Actor)) as Actor;
                ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
                if (alvm != null)
                {
                    alvm.PastePrototype(actor);
                }
		    }

            return true;
        }
		
		/// <summary>
		/// Set while this page itself changes the tree selection or MainPage's prototype, so
		/// PrototypeChanged and TreeView_SelectedItemChanged return at once instead of triggering
		/// each other.
		/// </summary>
		private bool mForcePrototypeChange = false;

        /// <summary>
        /// Reacts to a new current prototype on MainPage. It stops early if the tree already shows
        /// it, or if both are empty. Otherwise it clears the tree's items and, for a non-null
        /// prototype, searches each tag's children for that actor and selects its node.
        /// </summary>
        private void PrototypeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (mForcePrototypeChange)
            {
                return;
            }

            Actor selectedPrototype = MainPage.Instance.CurrentPrototype;

            ActorViewModel avm = TreeViewActors.SelectedItem as ActorViewModel;

            if ((avm == null && selectedPrototype == null) ||
                (avm != null && avm.Actor == selectedPrototype))
            {
                return;
            }

            // This runs before the null check, so clearing the prototype still resets the tree.
            TreeViewActors.ClearItems();
            if (selectedPrototype == null)
            {
                return;
            }
			
            foreach (var tag in TreeViewActors.Items)
            {
				ActorTagViewModel actorTag = tag as ActorTagViewModel;
                if (actorTag != null)
                {
                    foreach (var value in actorTag.Children)
                    {
						ActorViewModel actorVM = value as ActorViewModel;
                        if (actorVM.Actor == selectedPrototype)
                        {
							// ContainerFromItem returns null for items with no generated
							// container, such as children of a collapsed tag; in that case nothing
							// is selected.
							DependencyObject dependencyObject = TreeViewActors.ItemContainerGenerator.ContainerFromItem(actorTag);
							TreeViewItem forcePrototypeToggle = null;
							
							if (dependencyObject != null && dependencyObject is TreeViewItem)
                            {
								dependencyObject = ((TreeViewItem)dependencyObject).ItemContainerGenerator.ContainerFromItem(actorVM);
                                if (dependencyObject is TreeViewItem)
                                {
                                    forcePrototypeToggle = (TreeViewItem)dependencyObject;
                                }
                            }

                            if (forcePrototypeToggle!=null)
                            {
                                // The flag stays set while IsSelected changes, so the
                                // SelectedItemChanged this raises is not sent back to MainPage.
                                mForcePrototypeChange = true;
                                forcePrototypeToggle.IsSelected = true;
                                mForcePrototypeChange = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the actor selected in the tree to MainPage as the current prototype, clears the
        /// current actor, and updates the behavior and attribute panel. Ctrl or Shift alone is left
        /// for multi-selection and changes nothing here.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (mForcePrototypeChange)
            {
                return; 
            }

            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
            {
                return;
            }

            FrameworkElement fe = sender as FrameworkElement;
            if (fe == null)
            {
                return;
            }

			TreeView tv = fe as TreeView;
            
            if (tv == null)
            {
                return;
            }
            
            // The selection is read from the sender, not from e, because the mouse-down path
            // passes empty event arguments.
            ActorViewModel actorVM = tv.SelectedItem as ActorViewModel;

            if (actorVM == null)
            {
                return;
            }

            Actor actor = actorVM.Actor;

            if (actor == null)
            {
                return;
            }
			
            ActorLibraryViewModel libraryViewModel = this.TreeViewActors.DataContext as ActorLibraryViewModel;

            if (libraryViewModel != null)
            {
                libraryViewModel.CurrentlySelected = actor;
            }
			
            // prevent event cycle
            mForcePrototypeChange = true;
            // The current actor is cleared before the prototype is set.
            MainPage.Instance.CurrentActor = null;
            MainPage.Instance.CurrentPrototype = actor;

            BehaviorAndAttributesSelection bas = MainPage.Instance.BehaviorLibraryFrame.Content as BehaviorAndAttributesSelection;
            bas.SelectPrototype();

            mForcePrototypeChange = false;
        }

        private void TreeViewActors_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Runs the selection logic on every mouse press, before WPF handles the click. It
            // reads the selection as it stands, so clicking the already selected actor still sends
            // it to MainPage even though SelectedItemChanged would not fire.
            TreeView_SelectedItemChanged(sender, new RoutedPropertyChangedEventArgs<object>(null, null));
        }

        private void Copy_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;
            if (alvm != null)
            {
                alvm.CopyPrototype();
            }
        }

        /*
        * Add Actor Tags
         */
        private void TextBoxAddActorTag_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter adds a tag unless the box still holds this literal placeholder text.
            if (e.Key != Key.Return || TextBoxAddActorTag.Text == "Add new tag...")
            {
                return;
            }

            AddActorTag();
        }

        private void AddActorTag()
        {
            if (string.IsNullOrEmpty(TextBoxAddActorTag.Text))
            {
                return;
            }

            string tagName = TextBoxAddActorTag.Text;

            // The box is emptied before the view model check, so the typed name is lost even when
            // no library is bound.
            TextBoxAddActorTag.Text = string.Empty;

            ActorLibraryViewModel alvm = this.TreeViewActors.DataContext as ActorLibraryViewModel;

            if (alvm == null)
            {
                return;
            }

            alvm.AddActorTag(tagName);
            // Moving focus to the tree makes the text box's lost-focus handlers put the
            // placeholder back.
            this.TreeViewActors.Focus();
        }

        private void TextBoxAddActorTag_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.TextBoxAddActorTag == null)
            {
                return;
            }
			
            // The placeholder comes from the page's "AddActorTag" resource.
            string tagTitle = this.Resources["AddActorTag"].ToString();
            TextBoxAddActorTag.Text = tagTitle;
            // A default SolidColorBrush has a transparent Color, so the box loses its background
            // colour.
            TextBoxAddActorTag.Background = new SolidColorBrush();
        }

        private void TextBoxAddActorTag_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (TextBoxAddActorTag == null)
            {
                return;
            }
			
            string tagTitle = this.Resources["AddActorTag"].ToString();
            TextBoxAddActorTag.Text = tagTitle;
        }

        private void TextBoxAddActorTag_GotFocus(object sender, RoutedEventArgs e)
        {
            if (TextBoxAddActorTag == null)
            {
                return;
            }
            // Both GotFocus and GotKeyboardFocus empty the box, so the placeholder goes away on
            // entry, and so does any text left from before.
            TextBoxAddActorTag.Text = string.Empty;
        }

        private void TextBoxAddActorTag_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.TextBoxAddActorTag == null)
            {
                return;
            }
			
            this.TextBoxAddActorTag.Text = string.Empty;
        }

        /// <summary>
        /// Accepts exactly the five formats HandleReceive looks for, allowing every effect for them
        /// and none for anything else; the event is marked handled either way.
        /// </summary>
        private void Validation_DragOver(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(ImageResource)) &&
                !e.Data.GetDataPresent(typeof(ActorViewModel)) &&
                !e.Data.GetDataPresent(typeof(ActorTagViewModel)) &&
                !e.Data.GetDataPresent(typeof(Actor)) &&
                !e.Data.GetDataPresent("FileDrop"))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }
	}
}
