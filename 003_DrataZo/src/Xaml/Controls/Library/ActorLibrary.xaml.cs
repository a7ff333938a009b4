/*
 * Shows the game's actor prototypes in two tree views, a list and a tile layout, which share one
 * ActorLibraryViewModel, and takes in what is dropped on them: image files, image resources,
 * actors, and actor or tag view models. Selection is kept in step with
 * MainPage.Instance.SelectedPrototype in both directions. SelectedPrototypeChanged copies the main
 * page's choice into the trees, and TreeView_SelectedItemChanged pushes a tree click out to the
 * main page and the behavior page. The m_forcePrototypeChange flag stops each handler from
 * reacting to changes the other one makes. Drag-over handlers set and clear a valid-drop highlight
 * on tree items and on the call-to-action button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.Xaml.ViewModel.Library;
using DrataZo.Xaml.ViewModel;
using DrataZo.GameObjects.Resources;
using DrataZo.Xaml.CustomControls;
using DrataZo.Utility;
using System.ComponentModel;

namespace DrataZo.Xaml.Controls.Library
{
    /// <summary>
    /// Interaction logic for ActorLibrary.xaml
    /// </summary>
    public partial class ActorLibrary : ReceiverUserControl
    {
        
        /// <summary>
        /// MainPage.Instance is dereferenced here, so the main page must exist before this control
        /// is built.
        /// </summary>
        public ActorLibrary()
        {
            InitializeComponent();
            MainPage.Instance.SelectedPrototypeChanged += new PropertyChangedEventHandler(SelectedPrototypeChanged);

        }

        /// <summary>
        /// The getter reads only the list view, but the setter gives both views the same view
        /// model, so the two layouts always show the same data.
        /// </summary>
        private ActorLibraryViewModel TreeContext
        {
            get
            {
                return ActorsListView.DataContext as ActorLibraryViewModel;
            }
            set
            {
                ActorsListView.DataContext = value;
                ActorsTileView.DataContext = value;
            }
        }

        /// <summary>
        /// A drop over an actor row changes that actor. A drop elsewhere adds, moves, clones or
        /// pastes through the view model. The first matching format in the chain below wins.
        /// Returns false only when a move cannot find its element, view model or actor; every other
        /// path returns true, even when nothing was added.
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, System.Windows.Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None)
        {

            // The drop ends the drag, so the button's highlight is cleared first, whatever
            // follows.
            TreeViewStyles.SetIsValidDragOver(CallToActionButton, false);

            //If sender is an actor node, then assign the image to the actor
            var targetItem = UtilityMethods.GetVisualParent<TreeViewItem>(originalSource);
            // This is true only when the tree item under the drop has an ActorViewModel header
            // with a non-null Actor. Image drops then set that actor's image instead of creating
            // new actors.
            bool isAssigningToExistingActor = false;
            Actor prototype = null;

            if (targetItem != null)
            {
                var actorViewModel = targetItem.Header as ActorViewModel;
                if (actorViewModel != null)
                {
                    prototype = actorViewModel.Actor;

                    if (prototype != null)
                        isAssigningToExistingActor = true;
                }
            }

            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                //Drop a file
                string[] files = data.GetData(DataFormats.FileDrop) as string[];

                if (files != null)
                {
                    // Non-image files are skipped, and so are images that RequestAddImage returns
                    // as null. Three PNGs dropped on empty space make three default actors, each
                    // named after its image. Dropped on an actor, each image replaces the last, so
                    // the actor keeps the last one that was added.
                    foreach (var file in files)
                    {
                        if (ProjectManager.FilenameIsImageType(file))
                        {
                            var image = ProjectManager.Instance.RequestAddImage(file);

                            if (image != null)
                            {
                                if (isAssigningToExistingActor)
                                    prototype.SetImage(image);
                                else if (TreeContext != null)
                                    TreeContext.AddDefaultActor(image.Name);
                            }
                        }
                    }
                }

            }
            else if (data.GetDataPresent(typeof(ImageResource)))
            {
                //Drop an image
                ImageResource image = data.GetData(typeof(ImageResource)) as ImageResource;

                if (isAssigningToExistingActor)
                {
                    if (image != null)
                        prototype.SetImage(image);
                }
                else if (TreeContext != null)
                {
                    if (image != null)
                        TreeContext.AddDefaultActor(image.Name);
                }

            }
            else if (data.GetDataPresent(typeof(ActorViewModel)))
            {
                //Moving an Actor
                var element = originalSource as FrameworkElement;

                // A move needs a visual element under the pointer, so its DataContext can act as
                // the drop target, and it needs a loaded view model.
                if (element == null)
                    return false;

                if (TreeContext == null)
                    return false;

                object dataContext = element.DataContext;

                var actorViewModel = data.GetData(typeof(ActorViewModel)) as ActorViewModel;

                if (actorViewModel == null)
                    return false;

                Actor actor = actorViewModel.Actor;

                if (actor == null)
                    return false;

                // Only Alt on its own matches, since Alt plus Ctrl or Shift is a different
                // modifier value. The dragged actor is then deep-cloned under a new copy name and
                // added to the game's prototypes, and the original stays where it is.
                if (Keyboard.Modifiers == ModifierKeys.Alt)
                {
                    Actor newActor = Actor.DeepClone(actor);

                    newActor.Name.Text = UtilityMethods.NextCopyName(newActor.Name.Text, UtilityMethods.NextNameMode.Prototypes);

                    ProjectManager.Instance.Game.AddPrototype(newActor);


                    // When the clone is dropped on a tag row, it gets that tag unless it already
                    // has it, so it shows up under the tag it was dropped on.
                    if (dataContext is ActorTagViewModel && !newActor.Tags.Contains((dataContext as ActorTagViewModel).Name))
                    {
                        newActor.Tags.Add((dataContext as ActorTagViewModel).Name);
                    }
                }
                else
                {
                    // Without Alt, the view model decides how moving the actor onto the target's
                    // data context changes it, for example moving onto a tag or another actor.
                    TreeContext.MoveItem(actorViewModel, dataContext);
                }
            }
            else if (data.GetDataPresent(typeof(ActorTagViewModel)))
            {
                //Moving an Actor Tag
                var element = originalSource as FrameworkElement;

                if (element == null)
                    return false;

                if (TreeContext == null)
                    return false;

                ActorTagViewModel actorTagViewModel = data.GetData(typeof(ActorTagViewModel)) as ActorTagViewModel;

                if (actorTagViewModel == null)
                    return false;

                object dataContext = element.DataContext;

                // Tags move the same way as actors, onto the data context of the element under the
                // pointer, but they have no Alt-clone path.
                TreeContext.MoveItem(actorTagViewModel, dataContext);
            }
            else if (data.GetDataPresent(typeof(Actor)))
            {
                // A raw Actor on the data object is handed to PastePrototype, the same path a
                // clipboard paste uses.
                var actor = data.GetData(typeof(Actor)) as Actor;

                if (TreeContext != null)
                    TreeContext.PastePrototype(actor);
            }

            return true;
        }
                
        /// <summary>
        /// Mirrors the main page's selected prototype into both views. Only actors listed under a
        /// top-level tag are found.
        /// </summary>
        private void SelectedPrototypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Set while this control is itself changing SelectedPrototype, so a change that came
            // from a tree click is not searched for and reselected in the trees.
            if (m_forcePrototypeChange)
                return;

            var actor = MainPage.Instance.SelectedPrototype;

            var list = new LibraryTreeView[] { ActorsListView, ActorsTileView };

            foreach (var treeView in list)
            {
                treeView.ClearItems();

                if (actor != null)
                {
                    foreach (var child in treeView.Items)
                    {
                        var tag = child as ActorTagViewModel;

                        if (tag != null)
                        {
                            foreach (var childActor in tag.Children)
                            {
                                if (childActor.Actor == actor)
                                {
                                    // The tag's container is looked up first and then the actor's
                                    // container inside it. ContainerFromItem returns null when WPF
                                    // has not generated a container, for example under a collapsed
                                    // tag, and then nothing is selected.
                                    var container = treeView.ItemContainerGenerator.ContainerFromItem(tag);

                                    if (container != null && container is TreeViewItem)
                                        container = (container as TreeViewItem).ItemContainerGenerator.ContainerFromItem(childActor);

                                    if (container != null)
                                    {
                                        // Setting IsSelected raises TreeView_SelectedItemChanged,
                                        // and the flag makes that handler return early so it does
                                        // not push the prototype back to the main page.
                                        m_forcePrototypeChange = true;
                                        (container as TreeViewItem).IsSelected = true;
                                        m_forcePrototypeChange = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a tag with the first free "New Tag" name.
        /// </summary>
        private void TagButton_Click(object sender, RoutedEventArgs e)
        {
            var treeContext = ActorsListView.DataContext as ActorLibraryViewModel;

            if (treeContext == null)
                return;

            // Worked example: with tags "New Tag" and "New Tag 1", the loop counts to 1, finds
            // "New Tag 1" taken, counts to 2, finds "New Tag 2" free and stops. The while loop
            // leaves 2 as it is, so "New Tag 2" is added.
            int count = 0;

            foreach (var tag in ProjectManager.Instance.Game.ActorTags)
            {
                if (tag.StartsWith("New Tag"))
                {
                    ++count;

                    if (!ProjectManager.Instance.Game.ActorTags.Contains("New Tag " + count))
                        break;
                }
            }

            // Steps past any numbered name that is still taken. A count still at 0 means no tag
            // starts with "New Tag", and the plain name is used.
            while (ProjectManager.Instance.Game.ActorTags.Contains("New Tag " + count))
                ++count;

            if (count == 0)
                treeContext.AddActorTag("New Tag");
            else
                treeContext.AddActorTag("New Tag " + count);

        }

        /// <summary>
        /// Only the view whose mode button is checked gets the new item. In list mode every node is
        /// then expanded so the new item is visible.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {

            if (ListModeButton.IsChecked == true && ListModeButton.IsChecked == true)
            {
                ActorsListView.AddItem();
                ActorsListView.ExpandNodeAll();
            }
            else if (TileModeButton.IsChecked == true && TileModeButton.IsChecked == true)
            {
                ActorsTileView.AddItem();
            }
        }

        /// <summary>
        /// Removal follows the same mode choice as adding. The list view is expanded again
        /// afterwards.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (ListModeButton.IsChecked == true && ListModeButton.IsChecked == true)
            {
                ActorsListView.RemoveSelectedItems();
                ActorsListView.ExpandNodeAll();
            }
            else if (TileModeButton.IsChecked == true && TileModeButton.IsChecked == true)
            {
                ActorsTileView.RemoveSelectedItems();
            }
        }

        /// <summary>
        /// A Game context builds a fresh view model for both views, and a null context clears them.
        /// Any other value leaves the current view model in place.
        /// </summary>
        private void ReceiverUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Game)
                TreeContext = new ActorLibraryViewModel();
            else if(e.NewValue==null)
                TreeContext = null;
        }


        //commandBinding
        private void Copy_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // The copy is done only when a view model is loaded, otherwise the command does
            // nothing.
            if (TreeContext != null)
                TreeContext.CopyPrototype();
        }

        /// <summary>
        /// Marks the drag as valid only for image resources, actor or tag view models, actors or
        /// dropped files. The highlight goes on the call-to-action button when over its grid,
        /// otherwise on the tree item under the pointer. The event is marked handled either way so
        /// the effect set here is kept.
        /// </summary>
        private void Validation_DragOver(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(ImageResource))
                && !e.Data.GetDataPresent(typeof(ActorViewModel))
                && !e.Data.GetDataPresent(typeof(ActorTagViewModel))
                && !e.Data.GetDataPresent(typeof(Actor))
                && !e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (sender == CallToActionGrid)
                    TreeViewStyles.SetIsValidDragOver(CallToActionButton, false);
                else
                {
                    // The highlight goes on the TreeViewItem itself when it is the source, or else
                    // on its nearest TreeViewItem ancestor.
                    var container = e.OriginalSource is TreeViewItem ? e.OriginalSource as TreeViewItem : UtilityMethods.GetVisualParent<TreeViewItem>(e.OriginalSource);

                    if (container != null)
                        TreeViewStyles.SetIsValidDragOver(container, false);
                }

                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else
            {
                if (sender == CallToActionGrid)
                    TreeViewStyles.SetIsValidDragOver(CallToActionButton, true);
                else
                {
                    var container = e.OriginalSource is TreeViewItem ? e.OriginalSource as TreeViewItem : UtilityMethods.GetVisualParent<TreeViewItem>(e.OriginalSource);

                    if (container != null)
                        TreeViewStyles.SetIsValidDragOver(container, true);
                }

                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }

        private void Grid_PreviewDragLeave(object sender, DragEventArgs e)
        {
            // Leaving the grid clears the button highlight that Validation_DragOver set over it.
            TreeViewStyles.SetIsValidDragOver(CallToActionButton, false);
        }

        private void Actors_PreviewDragLeave(object sender, DragEventArgs e)
        {
            // The highlight is cleared per item on leave, so a stale valid-drop brush does not
            // stay on a row the pointer has passed over.
            var container = e.OriginalSource is TreeViewItem ? e.OriginalSource as TreeViewItem : UtilityMethods.GetVisualParent<TreeViewItem>(e.OriginalSource);

            if (container != null)
                TreeViewStyles.SetIsValidDragOver(container, false);
        }

        private void Actors_PreviewDrop(object sender, DragEventArgs e)
        {
            // The highlight is cleared in the preview phase, before the drop is handled, so the
            // target row does not keep its drag-over look.
            var container = e.OriginalSource is TreeViewItem ? e.OriginalSource as TreeViewItem : UtilityMethods.GetVisualParent<TreeViewItem>(e.OriginalSource);

            if (container != null) 
                TreeViewStyles.SetIsValidDragOver(container, false);
        }

        private void StackPanel_DragEnter(object sender, DragEventArgs e)
        {
            // The item expands only when the drag enters over a CheckBox inside the row. The
            // sender is the TreeViewItem that StackPanel_Loaded hooked.
            var checkBox = UtilityMethods.GetVisualParent<CheckBox>(e.OriginalSource);
            if (checkBox != null)
            {
                var treeViewItem = sender as TreeViewItem;
                if (treeViewItem != null)
                    treeViewItem.IsExpanded = true; //added for Tag Expansion
            }

        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            var treeViewItem = UtilityMethods.GetVisualParent<TreeViewItem>(sender);

            // The DragEnter handler is attached to the row's TreeViewItem, not the StackPanel, so
            // dragging onto any part of the row reaches it.
            treeViewItem.DragEnter += new DragEventHandler(StackPanel_DragEnter);
        }

        /// <summary>
        /// Pushes a tree selection out to the main page and the behavior page. It also runs from
        /// PreviewMouseDown with made-up arguments.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Returns when SelectedPrototypeChanged is setting IsSelected, so the selection is not
            // sent back to where it came from.
            if (m_forcePrototypeChange)
                return;

            var frameworkElement = sender as FrameworkElement;

            if (frameworkElement == null)
                return;

            var treeView = (frameworkElement as LibraryTreeView);

            if (treeView == null) 
                return;

            // Only Ctrl alone or Shift alone matches. Ctrl- or Shift-clicking the actor that is
            // currently the selected prototype deselects it, and the root the tree gives back from
            // GetNewRoot becomes the selected prototype. Other modifier clicks change nothing
            // here.
            if (Keyboard.Modifiers == ModifierKeys.Control || Keyboard.Modifiers == ModifierKeys.Shift)
            {
                var originalElement = e.OriginalSource as FrameworkElement;

                if (originalElement == null)
                    return;

                var container = UtilityMethods.GetVisualParent<TreeViewItem>(originalElement);

                if (container == null)
                    return;

                var viewModel = container.DataContext as ActorViewModel;

                if (viewModel != null && viewModel.Actor != null && viewModel.Actor == MainPage.Instance.SelectedPrototype)
                {
                    // These assignments are not under the guard, so if they raise
                    // SelectedPrototypeChanged, that handler runs and updates the trees for each
                    // value.
                    MainPage.Instance.CurrentActor = null;
                    MainPage.Instance.SelectedPrototype = null;

                    var newRoot = treeView.GetNewRoot(container);

                    if (newRoot == null)
                        return;

                    var newViewModel = newRoot.DataContext as ActorViewModel;

                    if (newViewModel == null)
                        return;

                    MainPage.Instance.SelectedPrototype = newViewModel.Actor;
                }
                return;
            }

            // With no modifier, selecting a tag row or nothing only clears the current actor and
            // leaves the selected prototype as it was.
            ActorViewModel actorViewModel = treeView.SelectedItem as ActorViewModel;

            if (actorViewModel == null)
            {
                MainPage.Instance.CurrentActor = null;
                return;
            }

            Actor prototype = actorViewModel.Actor;

            if (prototype == null)
                return;

            // The view model keeps its own note of the selected prototype, for use by its own
            // operations.
            if (TreeContext != null)
                TreeContext.CurrentlySelected = prototype;

            // The guard covers every main-page change and the behavior page refresh. It is reset
            // last, so SelectedPrototypeChanged skips the whole sequence. BehaviorLibraryFrame
            // must hold a BehaviorAndAttributesSelection page, since the cast result is used
            // without a null check.
            m_forcePrototypeChange = true;
            MainPage.Instance.CurrentActor = null;
            MainPage.Instance.SelectedPrototype = prototype;
            var targetPage = MainPage.Instance.BehaviorLibraryFrame.Content as BehaviorAndAttributesSelection;
            targetPage.SelectPrototype();
            m_forcePrototypeChange = false;
        }

        /// <summary>
        /// True only while one of the two selection handlers is making a change that the other
        /// should ignore.
        /// </summary>
        private bool m_forcePrototypeChange = false;

        private void TreeViewActors_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handler runs in the preview phase, before the click has changed the tree's
            // selection. Setting Source on fresh arguments also sets OriginalSource, which the
            // Ctrl/Shift branch reads to find the clicked row.
            TreeView_SelectedItemChanged(sender, new RoutedPropertyChangedEventArgs<Object>(null, null, TreeView.SelectedItemChangedEvent) { Source = e.OriginalSource });
        }

        private void ReceiverUserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                // F2 acts only when the key event comes from a focused TreeViewItem, not from a
                // control inside the row.
                var container = e.OriginalSource as TreeViewItem;

                if (container != null)
                {
                    // The first NoteEdit found under the row is switched into edit mode, and rows
                    // without one are ignored.
                    var noteEdits = container.FindVisualChildren<NoteEdit>();

                    if (noteEdits != null && noteEdits.Count() > 0)
                    {
                        var noteEdit = noteEdits.ElementAt(0);

                        noteEdit.EditMode = true;
                    }
                }
            }
        }
    }

    //To support a different brush for valid drag over when using wrap panel
    public class ActorLibraryTileViewStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Tag rows get the wrap-panel style and all other rows the normal one, both looked up
            // by key in the application resources. A missing key or a resource that is not a Style
            // gives null, so no explicit style is applied.
            if (item is ActorTagViewModel)
                return Application.Current.Resources["WrapTreeViewItemStyle"] as Style;
            else
                return Application.Current.Resources["TreeViewItemStyle"] as Style;
        }
    }
}
