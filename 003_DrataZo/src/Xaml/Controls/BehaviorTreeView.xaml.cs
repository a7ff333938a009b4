/*
 * Edits a tree of behavior and condition view models through drag and drop, keyboard and
 * clipboard. Drops go to HandleReceive, which turns behavior and condition templates, existing
 * view models, project resources or external files into cloned behaviors or conditions. Each is
 * added to, or moved under, the view model of the element that took the drop. As a drag source,
 * mouse down records a start point, and a move past a distance threshold calls BeginDrag, which
 * shows an adorner window while the blocking drag runs. During drags, DragOverTypeCheck highlights
 * targets from CanDrop, and DragOver scrolls the list when the pointer is near an edge.
 */
namespace DrataZo.Xaml.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using GameObjects;
    using GameObjects.Behaviors;
    using GameObjects.Resources;
    using DrataZo.Utility;
    using DrataZo.Xaml.Adorners;
    using DrataZo.Xaml.CustomControls;
    using DrataZo.Xaml.ViewModel;
    using Behavior = GameObjects.Behaviors.Behavior;
    using Condition = GameObjects.Behaviors.Condition;
    public partial class BehaviorTreeView : ReceiverTreeView, IDragSource
    {
        #region Private Members

        /// <summary>
        /// Straight-line distance the pointer must travel from m_start before a drag begins; a move
        /// of (6, 8) gives exactly 10, which is not greater than 10, so no drag starts yet.
        /// </summary>
        private double m_threshold = 10;
        /// <summary>
        /// Set by a left-button mouse down and cleared by mouse up or once a drag has started;
        /// OnQueryCursor also reads it to pick the cursor.
        /// </summary>
        private bool m_dragging;
        private Point m_start;
        /// <summary>
        /// Element from the latest IDragSource_MouseDown; BeginDrag reads its DataContext, so a
        /// mouse down must come before any drag.
        /// </summary>
        private object m_sender;
        private SolidColorBrush m_darkBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF90908F"));
        private SolidColorBrush m_lightBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("Gray"));

        /// <summary>
        /// Time of the previous auto-scroll step; ScrollBehaviors scales each step by the time
        /// elapsed since this value and then updates it.
        /// </summary>
        private DateTime m_lastScrollTime = DateTime.Now;
        #endregion Private Members
      
        /// <summary>
        /// Open-hand and closed-hand cursors loaded from application resources in the constructor.
        /// </summary>
        private Cursor grabCursor;
        private Cursor grabbingCursor;
        public BehaviorTreeView()
        {
            this.InitializeComponent();
            var streamInfo = Application.GetResourceStream(new Uri("Images/grab.cur", UriKind.Relative));
            this.grabCursor = new Cursor(streamInfo.Stream);
            var streamInfo2 = Application.GetResourceStream(new Uri("Images/grabbing.cur", UriKind.Relative));
            this.grabbingCursor = new Cursor(streamInfo2.Stream);
            // Ctrl+C fills GSClipboard for the Paste binding that ReceiverTreeView adds.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, HandleCopy));
        }

        /// <summary>
        /// Puts a deep clone of the selected behavior on GSClipboard, so later edits to the
        /// behavior don't change what gets pasted.
        /// </summary>
        private void HandleCopy(object sender, ExecutedRoutedEventArgs e)
        {
            // Only behaviors are copied; if a condition or nothing is selected, the clipboard is
            // left as it was.
            var behaviorViewModel = SelectedItem as BehaviorViewModel;
            if (behaviorViewModel != null)
            {
                GSClipboard.SetDataObject(behaviorViewModel.Behavior.DeepClone());
            }
        }

        /// <summary>
        /// True only when DataContext is an Actor whose Unlocked is false; any other DataContext
        /// counts as unlocked. When locked, HandleReceive refuses new Behavior templates but still
        /// accepts moves, conditions and resources.
        /// </summary>
        public bool Locked
        {
            get
            {
                return DataContext is Actor && !(DataContext as Actor).Unlocked;
            }
        }
        /// <summary>
        /// Gives every item a TreeListViewItem container, which carries the IsDragOver and
        /// selection state used throughout this class.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        /// <summary>
        /// Adds a group to the root of the tree; does nothing when DataContext is not a
        /// BehaviorRootViewModel or the argument is null.
        /// </summary>
        public void GroupAddItem(object objGroupBehavior)
        {
            var behaviorRoot = DataContext as BehaviorRootViewModel;
            if (behaviorRoot != null && objGroupBehavior != null)
            {
                behaviorRoot.AddItem(objGroupBehavior);
            }
        }

        /// <summary>
        /// Same path as GroupAddItem: the rule object goes straight to the root view model's
        /// AddItem.
        /// </summary>
        public void RuleAddButtonClicked(object objRuleBehavior)
        {
            var behaviorRoot = DataContext as BehaviorRootViewModel;
            if (behaviorRoot != null && objRuleBehavior != null)
            {
                behaviorRoot.AddItem(objRuleBehavior);
            }
        }

        /// <summary>
        /// Same path as GroupAddItem, for a timer object.
        /// </summary>
        public void TimerAddButtonClicked(object objTimerBehavior)
        {
            var behaviorRoot = DataContext as BehaviorRootViewModel;
            if (behaviorRoot != null && objTimerBehavior != null)
            {
                behaviorRoot.AddItem(objTimerBehavior);
            }
        }

        /// <summary>
        /// Detaches the selected view model from its parent's children; an item whose Parent is
        /// null is left in place.
        /// </summary>
        public void RemoveItem()
        {
            if (SelectedItem != null)
            {
                var o = SelectedItem;
                var parent = ((BehaviorComponentViewModel)SelectedItem).Parent;
                if (parent != null && o != null)
                {
                    parent.Remove(o);
                }
            }
        }

        /// <summary>
        /// Builds a new collection from all condition display names on every read, so a binding
        /// gets a snapshot and not a live list.
        /// </summary>
        public ObservableCollection<string> ConditionNames
        {
            get
            {
                return new ObservableCollection<string>(Condition.AllConditions.Select(s => s.Info.DisplayName));
            }
        }
        /// <summary>
        /// Same snapshot approach as ConditionNames, over all behaviors.
        /// </summary>
        public ObservableCollection<string> BehaviorNames
        {
            get
            {
                return new ObservableCollection<string>(Behavior.AllBehaviors.Select(s => s.Info.DisplayName));
            }
        }

        /// <summary>
        /// Handles a drop in stages. File drops go to External_Drop. Drops whose receiving element
        /// has no BehaviorComponentViewModel return true and add nothing. Otherwise stage one runs,
        /// then an else-if chain where the first matching data type wins. The result is true when
        /// something was added or moved, or when the drop landed on a tree item.
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
        {
            var formats = data.GetFormats();
            if (data.GetDataPresent(DataFormats.FileDrop) || data.GetDataPresent("FileNameW"))
                return External_Drop(sender, data);

            var senderElement = sender as FrameworkElement;

            var senderDataContext = senderElement.DataContext;

            var senderTreeViewItem = ContainerFromElement(senderElement) as TreeListViewItem;

            object droppedParent = null;

            if (senderDataContext == null || !(senderDataContext is BehaviorComponentViewModel))
                return true;

            var hasDroppedInGood = false;

            // Stage one runs only when the drop hit something inside a tree item container, or the
            // tree itself.
            if (senderTreeViewItem != null || sender == this)
            {
                if (data.GetDataPresent(typeof(Behavior)) && !Locked)
                {
                    droppedParent = data.GetData(typeof(Behavior));
                    var bParent = droppedParent as Behavior;
                    // Function-type behaviors are never added here; the fallback further down
                    // excludes them too.
                    if (!(bParent.Info.Type == UXInfoType.Function.ToString()))
                    {
                        // Sets FilterSceneKeypaths only around AddItem when a prototype is being
                        // edited with no current actor; it is reset to false after the add.
                        if (MainPage.Instance.CurrentActor == null && MainPage.CurrentPrototypeProperty != null)
                        {
                            PathTree.FilterSceneKeypaths = true;
                        }
                        // Cloned so the shared template in AllBehaviors stays unchanged; the
                        // clone's name becomes its localized display name.
                        var item = bParent.DeepClone();
                        item.Attributes["name"].Text = item.Info.DisplayName.ToLocalizedString();
                        var textAttr = item.Attributes["text"];
                        // Only behaviors that have a text attribute get their text localized.
                        if (textAttr != null)
                        {
                            item.Attributes["text"].Text = textAttr.Text.ToLocalizedString();
                        }
                        (senderDataContext as BehaviorComponentViewModel).AddItem(item);
                        hasDroppedInGood = true;
                        PathTree.FilterSceneKeypaths = false;
                    }
                }
                else if (data.GetDataPresent(typeof(BehaviorViewModel)))
                {
                    droppedParent = data.GetData(typeof(BehaviorViewModel));
                    (senderDataContext as BehaviorComponentViewModel).MoveItem(droppedParent);
                    hasDroppedInGood = true;
                }
            }
            // Runs even after stage one. Conditions are cloned and added, condition view models
            // are moved, and each single resource becomes a preset behavior: an image becomes
            // ChangeImage, a sound PlaySound, music PlayMusic, and a font DisplayText.
            if (data.GetDataPresent(typeof(Condition)))
            {
                droppedParent = data.GetData(typeof(Condition));
                (senderDataContext as BehaviorComponentViewModel).AddItem((droppedParent as Condition).DeepClone());
                hasDroppedInGood = true;
            }
            else if (data.GetDataPresent(typeof(ConditionViewModel)))
            {
                droppedParent = data.GetData(typeof(ConditionViewModel));
                (senderDataContext as BehaviorComponentViewModel).MoveItem(droppedParent);
                hasDroppedInGood = true;
            }
            else if (data.GetDataPresent(typeof(ImageResource)))
            {
                var resource = data.GetData(typeof(ImageResource)) as ImageResource;
                var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "ChangeImage").DeepClone();
                b.Attributes["image"].Text = resource.Name;
                (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                hasDroppedInGood = true;
            }
            else if (data.GetDataPresent(typeof(SoundResource)))
            {
                var resource = data.GetData(typeof(SoundResource)) as SoundResource;
                var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlaySound").DeepClone();
                b.Attributes["soundName"].Text = resource.Name;
                (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                hasDroppedInGood = true;
            }
            else if (data.GetDataPresent(typeof(MusicResource)))
            {
                var resource = data.GetData(typeof(MusicResource)) as MusicResource;

                var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlayMusic").DeepClone();
                b.Attributes["musicName"].Text = resource.Name;
                (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                hasDroppedInGood = true;
            }
            else if (data.GetDataPresent(typeof(FontResource)))
            {
                data.GetData(typeof(FontResource));

                // The DisplayText clone is added with its template's default attributes; nothing
                // from the font is written into it.
                var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "DisplayText").DeepClone();
                (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                hasDroppedInGood = true;
            }
            else if (!hasDroppedInGood && data.GetDataPresent(typeof(Behavior)) && !Locked)
            {
                droppedParent = data.GetData(typeof(Behavior));
                var bParent = droppedParent as Behavior;
                if (bParent.Info.Type != UXInfoType.Function.ToString())
                {
                    (senderDataContext as BehaviorComponentViewModel).AddItem(bParent.DeepClone());
                    hasDroppedInGood = true;
                }
            }
            else if (!hasDroppedInGood && data.GetDataPresent(typeof(BehaviorViewModel)))
            {
                droppedParent = data.GetData(typeof(BehaviorViewModel));
                (senderDataContext as BehaviorComponentViewModel).MoveItem(droppedParent);
                hasDroppedInGood = true;
            }
            else if (!hasDroppedInGood && data.GetDataPresent(typeof(List<Resource>)))
            {
                var resourceCollection = data.GetData(typeof(List<Resource>)) as List<Resource>;
                if (resourceCollection != null && resourceCollection.Any(obj => obj is ImageResource))
                {
                    var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "Animate").DeepClone();
                    var images = resourceCollection.Where(resource => resource is ImageResource);
                    if (images != null)
                    {
                        // Joins names with tabs and trims the trailing tab; images "a" and "b"
                        // give "a\tb\t", which becomes "a\tb".
                        b.Attributes["images"].Text = images.Aggregate(string.Empty, (s, resource) => s + ((ImageResource)resource).Name + '\t').TrimEnd('\t');
                    }
                    (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                    hasDroppedInGood = true;
                }
                if (resourceCollection != null && resourceCollection.Any(obje => obje is SoundResource))
                {
                    var sounds = resourceCollection.Where(resource => resource is SoundResource);
                    foreach (var r in sounds)
                    {
                        var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlaySound").DeepClone();
                        b.Attributes["soundName"].Text = r.Name;
                        (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                    }
                    hasDroppedInGood = true;
                }
                if (resourceCollection != null && resourceCollection.Any(obje => obje is MusicResource))
                {
                    var musics = resourceCollection.Where(resource => resource is MusicResource);
                    foreach (var r in musics)
                    {
                        var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlayMusic").DeepClone();
                        b.Attributes["musicName"].Text = r.Name;
                        (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                    }
                    hasDroppedInGood = true;
                }
                if (resourceCollection != null && resourceCollection.Any(obje => obje is FontResource))
                {
                    var fonts = resourceCollection.Where(resource => resource is FontResource);
                    foreach (var r in fonts)
                    {
                        var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "DisplayText").DeepClone();
                        (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                    }
                    hasDroppedInGood = true;
                }
            }
            // A drop on a tree item always clears its drag highlight and reports success, even
            // when nothing was added.
            if (senderTreeViewItem != null)
            {
                this.SetTreeViewItemIsDragOver(sender, false);
                hasDroppedInGood = true;
            }
            return hasDroppedInGood;
        }

        /// <summary>
        /// If files are dragged from explorer or Windows Media Library
        /// </summary>
        private bool External_Drop(object sender, IDataObject data)
        {
            bool hasDroppedInGood = false;
            var senderElement = sender as FrameworkElement;

            var senderDataContext = senderElement.DataContext;

            ContainerFromElement(senderElement);
            var existingImages = new List<string>();

            var existingSounds = new List<string>();
            var existingFonts = new List<string>();
            if (data.GetDataPresent(DataFormats.FileDrop))
            {
                // Each path's file name is its last backslash segment, cut at the first dot;
                // "C:\Media\my song.v2.wav" gives "my song".
                var fileTargets = data.GetData(DataFormats.FileDrop) as string[];
                foreach (var pathAndFileName in fileTargets)
                {
                    var pathParts = pathAndFileName.Split('\\');
                    var fileName = string.Empty;
                    if (pathParts.Count() > 0)
                    {
                        var lastItem = pathParts[pathParts.Count() - 1];
                        fileName = lastItem.Split('.')[0];
                    }
                    // Images and fonts are recorded only when ProjectManager returns a non-null
                    // result for the add request. Audio files are always recorded.
                    if (ProjectManager.FilenameIsImageType(pathAndFileName))
                    {
                        if (ProjectManager.Instance.RequestAddImage(pathAndFileName) != null)
                        {
                            existingImages.Add(fileName);
                        }
                    }
                    else if (ProjectManager.FilenameIsAudioType(pathAndFileName))
                    {
                        ProjectManager.Instance.RequestAddSound(new[] { pathAndFileName });
                        existingSounds.Add(fileName);
                    }
                    else if (ProjectManager.FilenameIsFontType(pathAndFileName))
                    {
                        if (ProjectManager.Instance.RequestAddFont(pathAndFileName) != null)
                        {
                            existingFonts.Add(fileName);
                        }
                    }
                }

                // Add the Resources to the Correct Behavior

                if (existingImages.Count > 0)
                {
                    // A single image becomes a ChangeImage behavior. If DataContext is not a
                    // BehaviorComponentViewModel, the AddItem call throws NullReferenceException,
                    // and the drop reports false.
                    if (existingImages.Count == 1)
                    {
                        var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "ChangeImage").DeepClone();
                        b.Attributes["image"].Text = existingImages[0];

                        try
                        {
                            (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                            hasDroppedInGood = true;
                        }
                        catch (NullReferenceException)
                        {
                            hasDroppedInGood = false;
                        }
                    }
                    else
                    {
                        // Two or more images become one Animate behavior listing their names with
                        // tabs.
                        var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "Animate").DeepClone();
                        var imageNames = string.Empty;
                        foreach (var s in existingImages)
                        {
                            imageNames += s + '\t';
                        }
                        // Trim removes the trailing tab, and also any spaces at either end of the
                        // list.
                        imageNames = imageNames.Trim();

                        b.Attributes["images"].Text = imageNames;
                        (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                        hasDroppedInGood = true;
                    }
                }
                if (existingSounds.Count > 0)
                {
                    // Each recorded sound name has its spaces removed ("my song" becomes "mysong")
                    // and is looked up by Name, first in Sounds and then in Music. A sound match
                    // wins and gives PlaySound, a music match gives PlayMusic, and no match adds
                    // nothing.
                    foreach (var es in existingSounds)
                    {
                        var pathParts = es.Split('\\');
                        var fileName = string.Empty;
                        if (pathParts.Count() > 0)
                        {
                            var lastItem = pathParts[pathParts.Count() - 1];
                            fileName = lastItem.Split('.')[0].Replace(" ", "");
                        }
                        SoundResource sound = null;
                        foreach (SoundResource es2 in ProjectManager.Instance.Sounds)
                        {
                            if (es2.Name == fileName)
                            {
                                sound = es2;
                                break;
                            }
                        }
                        MusicResource music = null;
                        foreach (MusicResource es2 in ProjectManager.Instance.Music)
                        {
                            if (es2.Name == fileName)
                            {
                                music = es2;
                                break;
                            }
                        }

                        if (sound != null)
                        {
                            var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlaySound").DeepClone();
                            b.Attributes["soundName"].Text = sound.Name;
                            (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                            hasDroppedInGood = true;
                        }
                        else if (music != null)
                        {
                            var b = Behavior.AllBehaviors.Find(obj => obj.Info.UXClassName == "PlayMusic").DeepClone();
                            b.Attributes["musicName"].Text = music.Name;
                            (senderDataContext as BehaviorComponentViewModel).AddItem(b);
                            hasDroppedInGood = true;
                        }
                    }
                }
            }
            // Ends the main page's drag state whether or not anything was added, including for
            // "FileNameW" data without a FileDrop list.
            MainPage.Instance.EndDrag();
            return hasDroppedInGood;
        }

        /// <summary>
        /// Highlights the tree item under the pointer when a drag enters it.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            this.SetTreeViewItemIsDragOver(sender, true);
            e.Handled = true;
        }

        /// <summary>
        /// Clears the highlight when the drag leaves the item.
        /// </summary>
        private void OnDragLeave(object sender, DragEventArgs e)
        {
            this.SetTreeViewItemIsDragOver(sender, false);
            e.Handled = true;
        }

        /// <summary>
        /// Static, so it is shared by every instance: it holds the item whose highlight was last
        /// cleared.
        /// </summary>
        public static TreeListViewItem SelectedTreeListViewItem { get; set; }

        /// <summary>
        /// Keeps at most one highlighted item through the static TreeListViewItem.SelectedItem. Any
        /// previous item is unhighlighted first, then, when state is true, the nearest
        /// TreeListViewItem ancestor of sender is highlighted. With state false, the call only
        /// clears.
        /// </summary>
        public void SetTreeViewItemIsDragOver(object sender, bool state)
        {
            if (TreeListViewItem.SelectedItem != null)
            {
                SelectedTreeListViewItem = TreeListViewItem.SelectedItem;
                SelectedTreeListViewItem.IsDragOver = false;
                TreeListViewItem.SelectedItem = null;
            }
            var senderElement = sender as FrameworkElement;
            var senderTreeListViewItem = UtilityMethods.GetVisualParent<TreeListViewItem>(senderElement);

            if (state && senderTreeListViewItem != null)
            {
                TreeListViewItem.SelectedItem = senderTreeListViewItem;
                senderTreeListViewItem.IsDragOver = state;
            }
        }

        /// <summary>
        /// Auto-scrolls when the pointer is within 100 units of the top or bottom edge. It expects
        /// the template's first child to be a Border wrapping a ScrollViewer, and it stops within 5
        /// units of either end or when no scroll bar is shown.
        /// </summary>
        private void ReceiverTreeView_DragOver(object sender, DragEventArgs e)
        {
            var p = e.GetPosition(this);
            if (p.Y <= 100)
            {
                //上スクロール
                var b = VisualTreeHelper.GetChild(this, 0) as Border;
                if (b != null)
                {
                    var scroll = b.Child as ScrollViewer;
                    if (scroll != null && scroll.ComputedVerticalScrollBarVisibility == Visibility.Visible && scroll.VerticalOffset > 5)
                    {
                        ScrollBehaviors(scroll, -1);
                    }
                }
            }
            else if (p.Y >= ActualHeight - 100)
            {
                //下スクロール
                var b = VisualTreeHelper.GetChild(this, 0) as Border;
                if (b != null)
                {
                    var scroll = b.Child as ScrollViewer;
                    if (scroll != null && scroll.ComputedVerticalScrollBarVisibility == Visibility.Visible && Math.Abs(scroll.VerticalOffset - scroll.ScrollableHeight) > 5)
                    {
                        ScrollBehaviors(scroll, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls 320 units per second of time elapsed since the previous step, capped at 3000,
        /// then clamps the offset to [0, ScrollableHeight]. For example, 50 ms gives 16; moving up
        /// from offset 10 gives -6, clamped to 0. After a long pause the first step is large, which
        /// the cap bounds.
        /// </summary>
        private void ScrollBehaviors(ScrollViewer scroll, double direction)
        {
            var now = DateTime.Now;
            var dt = new TimeSpan(now.Ticks - m_lastScrollTime.Ticks);
            m_lastScrollTime = now;
            var move = 320 * dt.TotalSeconds;
            move = move > 3000 ? 3000 : move;
            move = move * direction + scroll.VerticalOffset;
            move = move > scroll.ScrollableHeight ? scroll.ScrollableHeight : move < 0 ? 0 : move;
            scroll.ScrollToVerticalOffset(move);
        }

        /// <summary>
        /// Asks the target view model whether it can take the data and sets AllowHilight to the
        /// answer. Rejected data, or an element without a BehaviorComponentViewModel, gets Effects
        /// None. Every path marks the event handled.
        /// </summary>
        private void DragOverTypeCheck(object sender, DragEventArgs e)
        {
            FrameworkElement senderElement = sender as FrameworkElement;
            BehaviorComponentViewModel senderDataContext = null;
            if (senderElement != null)
            {
                senderDataContext = senderElement.DataContext as BehaviorComponentViewModel;

                if (senderDataContext != null)
                {
                    if (senderDataContext.CanDrop(e.Data))
                    {
                        senderDataContext.AllowHilight = true;
                    }
                    else
                    {
                        senderDataContext.AllowHilight = false;
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                    e.Handled = true;
                    return;
                }
            }
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Shows the closed hand while a press or drag is active, and the open hand otherwise.
        /// </summary>
        void OnQueryCursor(object sender, QueryCursorEventArgs e)
        {
            if (m_dragging)
            {
                e.Cursor = grabbingCursor;
            }
            else
            {
                e.Cursor = grabCursor;
            }
        }

        /// <summary>
        /// Shows a text cursor over the note editor and marks the event handled so it stops
        /// routing.
        /// </summary>
        private void NoteEditor_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            e.Cursor = Cursors.IBeam;
            e.Handled = true;
        }

        /// <summary>
        /// Marking this handled stops the bring-into-view request from reaching the scroll viewer,
        /// so selecting or focusing an item does not scroll the list.
        /// </summary>
        void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Acts only when keyboard focus is on a tree item. Back or Delete removes the selected
        /// view model, but never the drop labels, then moves selection and focus to the next item.
        /// These keys are marked handled even when nothing is removed.
        /// </summary>
        private void TreeView_KeyDown(object sender, KeyEventArgs e)
        {
            UIElement item = Keyboard.FocusedElement as UIElement;
            if (!(item is TreeListViewItem))
            {
                return;
            }
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                if (SelectedItem != null && !(SelectedItem is BehaviorDropLabelViewModel) && !(SelectedItem is ConditionDropLabelViewModel))
                {
                    var o = SelectedItem;
                    var parent = ((BehaviorComponentViewModel)SelectedItem).Parent;
                    if (parent != null && o != null)
                    {
                        //Strange.Compensateのisselected領域によって、選択状態のままremoveを動かすと
                        //SetCurrentItemと同じ動作をして混乱が起きるので全ての選択状態を解除しなければならない。
                        (item as TreeListViewItem).IsSelected = false;
                        // The next item is found before Remove, while the removed item's container
                        // is still in the tree.
                        var tmpItem = (item as TreeListViewItem).GetNext();
                        parent.Remove(o);
                        if (tmpItem != null)
                        {
                            tmpItem.IsSelected = true;
                            tmpItem.Focus();
                        }
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Drags only behavior or condition view models. Holding Alt carries a deep clone of the
        /// model, so HandleReceive adds a copy; otherwise the view model itself is carried, and
        /// HandleReceive moves it.
        /// </summary>
        public void BeginDrag()
        {
            var senderElement = m_sender as FrameworkElement;
            if (senderElement.DataContext is BehaviorViewModel || senderElement.DataContext is ConditionViewModel)
            {
                object param;
                var parameter = senderElement.DataContext as BehaviorComponentViewModel;
                if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    param = parameter is BehaviorViewModel ? ((BehaviorViewModel)parameter).Behavior.DeepClone() : (object)((ConditionViewModel)parameter).Condition.DeepClone();
                }
                else
                {
                    param = parameter;
                }
                // The adorner window follows the pointer for the length of the drag and is
                // detached when DoDragDrop returns.
                var adorner = new AdornerWindow() { DataContext = param };
                adorner.Show();

                //ゲームから渡される座標を修正
                var compositionTarget = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget;
                var m = compositionTarget.TransformToDevice;
                // Converts device pixels to device-independent units. At 150% scaling, M11 is 1.5,
                // so dpix is 144 and the factor 96/144 maps pixel 300 to 200.
                var dpix = m.M11 * 96;
                var dpiy = m.M22 * 96;

                var feedbackHandler = new GiveFeedbackEventHandler((x, y) =>
                {
                    Point p = CorrectMouseMethods.CorrectGetPosition();
                    adorner.SetPosition(p.X * (96 / dpix), p.Y * (96 / dpiy));

                    // mouse cursor feedback
                    y.UseDefaultCursors = false;
                    Mouse.SetCursor(grabbingCursor);
                    y.Handled = true;
                });

                // DoDragDrop blocks until the drop ends. Exceptions are written to the console,
                // and then the feedback handler and adorner are always removed.
                DragDrop.AddGiveFeedbackHandler(senderElement, feedbackHandler);
                try
                {
                    DragDrop.DoDragDrop(senderElement, param, DragDropEffects.All);
                }
                catch (Exception e)
                {
                    Console.WriteLine("DragDrop exception: {0}", e);
                }
                DragDrop.RemoveGiveFeedbackHandler(senderElement, feedbackHandler);

                adorner.Detach();
            }
        }

        /// <summary>
        /// Stores the source and start point for the distance check; only a left press arms
        /// dragging.
        /// </summary>
        public void IDragSource_MouseDown(object sender, MouseEventArgs e)
        {
            m_sender = sender;
            this.m_start = CorrectMouseMethods.CorrectGetPosition(this);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.m_dragging = true;
            }
        }

        public void IDragSource_MouseUp(object sender, MouseEventArgs e)
        {
            this.m_dragging = false;
        }

        /// <summary>
        /// Starts a drag once the Euclidean distance from m_start exceeds m_threshold. After the
        /// blocking BeginDrag returns, dragging is disarmed and the keyboard model is cleared.
        /// </summary>
        public void IDragSource_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.m_dragging)
            {
                Point p = CorrectMouseMethods.CorrectGetPosition(this);
                double d = Math.Sqrt(Math.Pow(p.X - m_start.X, 2) + Math.Pow(p.Y - m_start.Y, 2));
                if (d > this.m_threshold)
                {
                    this.BeginDrag();
                    this.m_dragging = false;

                    KeyboardModel.Instance.Clear();
                }

            }
        }

        /// <summary>
        /// Deselects and reselects the clicked item so it goes through a fresh selection even if it
        /// was already selected. It is not focused when the click landed in a NoteEdit, so the
        /// editor keeps focus.
        /// </summary>
        private void TreeViewItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var senderElement = e.OriginalSource as UIElement;

                var noteEdit = UtilityMethods.GetVisualParent<NoteEdit>(senderElement);

                var senderTreeListViewItem = UtilityMethods.GetVisualParent<TreeListViewItem>(senderElement);

                if (senderTreeListViewItem != null)
                {
                    senderTreeListViewItem.IsSelected = false;
                    senderTreeListViewItem.IsSelected = true;
                    if (noteEdit == null)
                    {
                        senderTreeListViewItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Deselects a tree item when the item itself, not one of its children, loses focus.
        /// </summary>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var senderTreeListViewItem = e.OriginalSource as TreeListViewItem;
            if (senderTreeListViewItem != null)
            {
                senderTreeListViewItem.IsSelected = false;
            }
        }

        /// <summary>
        /// When the note editor loses focus, its containing item is reselected and focused so
        /// keyboard handling returns to the tree.
        /// </summary>
        private void OnNoteEditLostFocus(object sender, RoutedEventArgs e)
        {
            var senderElement = e.OriginalSource as UIElement;

            var senderTreeListViewItem = UtilityMethods.GetVisualParent<TreeListViewItem>(senderElement);

            if (senderTreeListViewItem != null)
            {
                senderTreeListViewItem.IsSelected = false;
                senderTreeListViewItem.IsSelected = true;
                senderTreeListViewItem.Focus();
            }
        }

        /// <summary>
        /// A left click on the tree selects and focuses the first top-level behavior drop label, if
        /// there is one.
        /// </summary>
        private void TreeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var labels = this.Items.OfType<BehaviorDropLabelViewModel>();
                if (labels.Count() > 0)
                {
                    var label = labels.ElementAt(0);
                    if (label != null)
                    {
                        label.IsSelected = true;
                        var container = this.ItemContainerGenerator.ContainerFromItem(label) as TreeViewItem;
                        Keyboard.Focus(container);
                    }
                }
            }
        }
    }
}
