/*
 * Builds the actor library's tag list and turns drag, drop, copy, paste and delete gestures in it
 * into changes on the current game's prototypes and tags. m_tags mirrors Game.ActorTags: the
 * constructor fills it once, and ActorTagsOnCollectionChanged keeps it in step afterwards, so tag
 * edits always go to the game's list rather than to m_tags. The localized "All" tag is treated
 * specially throughout. It cannot be reordered or deleted, and removing an actor while viewing
 * "All" deletes the prototype instead of just untagging it. Changes that take several steps run
 * inside one undo transaction.
 */
using System.Collections.ObjectModel;
using System.Linq;

using DrataZo.GameObjects;
using DrataZo.Undo;
using DrataZo.Utility;
using System.Collections.Specialized;

namespace DrataZo.Xaml.ViewModel.Library
{
    public class ActorLibraryViewModel : CategoryViewModel
    {
        /// <summary>
        /// Holds one view model per entry in Game.ActorTags, in the same order; only
        /// ActorTagsOnCollectionChanged changes it after construction.
        /// </summary>
        private readonly ObservableCollection<ActorTagViewModel> m_tags;

        public ActorLibraryViewModel()
        {
            // cascade the changes to all of the VMs when a new tag is created.
            ProjectManager.Instance.Game.ActorTags.CollectionChanged += ActorTagsOnCollectionChanged;
            var tags = ProjectManager.Instance.Game.ActorTags;

            m_tags = new ObservableCollection<ActorTagViewModel>();

            foreach (string tag in tags)
                m_tags.Add(new ActorTagViewModel(tag));
        }

        public Actor CurrentlySelected { get; set; }

        public ObservableCollection<ActorTagViewModel> RootItems
        {
            get { return m_tags; }
        }

        public override void Add()
        {
            AddDefaultActor(null);
        }

        /// <summary>
        /// Does nothing when no game is loaded. The image is applied only when a non-empty name is
        /// given and CreateNewPrototype returned a prototype.
        /// </summary>
        public void AddDefaultActor(string imageName)
        {
            if (ProjectManager.Instance.Game != null)
            {
                var newPrototype = ProjectManager.Instance.Game.CreateNewPrototype();

                if (newPrototype != null && !string.IsNullOrEmpty(imageName))
                    newPrototype.SetImage(imageName);
            }
        }

        public void AddActorTag(string tag)
        {
            ProjectManager.Instance.Game.ActorTags.Add(tag);
        }

        /// <summary>
        /// Handles four drop pairs: actor onto actor reorders prototypes, actor onto tag adds the
        /// tag, tag onto tag reorders tags, and tag onto actor adds the tag. Any other combination
        /// does nothing.
        /// </summary>
        public override void MoveItem(object source, object target)
        {
            var sourceVM = source as ActorTagViewModel;
            var targetVM = target as ActorTagViewModel;

            if (source is ActorViewModel)
            {
                var sourceActorVM = source as ActorViewModel;
                sourceVM = sourceActorVM.ActorTagView;
                if (target is ActorViewModel)
                {
                    var targetActorVM = target as ActorViewModel;
                    targetVM = targetActorVM.ActorTagView;
                    // Reordering is only allowed between actors shown under the same tag view.
                    if (targetVM != sourceVM)
                        return;

                    var sourceRef = ProjectManager.Instance.Game.PrototypeReferences.Where(
                        r => r.Id == sourceActorVM.Actor.Id).FirstOrDefault();

                    var targetRef = ProjectManager.Instance.Game.PrototypeReferences.Where(
                        r => r.Id == targetActorVM.Actor.Id).FirstOrDefault();

                    // Both positions are taken from Game.PrototypeReferences, matched by actor Id.
                    // If neither Id is found, both indices are -1, they compare equal, and the
                    // method returns.
                    var sourceIndex = ProjectManager.Instance.Game.PrototypeReferences.IndexOf(sourceRef);
                    var targetIndex = ProjectManager.Instance.Game.PrototypeReferences.IndexOf(targetRef);

                    if (sourceIndex == targetIndex)
                        return;

                    using (UndoManager.BeginTransaction())
                    {
                        // reposition 
                        ProjectManager.Instance.Game.PrototypeReferences.Remove(sourceRef);
                        if (targetIndex > sourceIndex)
                        {
                            // After the removal, an index beyond Count, or -1 when the target
                            // reference was not found, falls back to appending at the end. The two
                            // branches behave the same.
                            if (targetIndex > ProjectManager.Instance.Game.PrototypeReferences.Count || targetIndex < 0)
                            {
                                ProjectManager.Instance.Game.PrototypeReferences.Add(sourceRef);                      
                            }
                            else
                            {
                                ProjectManager.Instance.Game.PrototypeReferences.Insert(targetIndex, sourceRef);
                            }
                        }
                        else
                        {
                            if (targetIndex > ProjectManager.Instance.Game.PrototypeReferences.Count || targetIndex < 0)
                            {
                                ProjectManager.Instance.Game.PrototypeReferences.Add(sourceRef);
                            }
                            else
                            {
                                ProjectManager.Instance.Game.PrototypeReferences.Insert(targetIndex, sourceRef);                           
                            }    
                        }
                    }
                }
                else if (target is ActorTagViewModel)
                {
                    targetVM = target as ActorTagViewModel;
                    // An actor that already carries the tag is left unchanged.
                    if (!sourceActorVM.Actor.Tags.Contains(targetVM.Name))
                    {
                        sourceActorVM.Actor.Tags.Add(targetVM.Name);
                        return;
                    }
                }
            }
            else if (source is ActorTagViewModel)
            {
                sourceVM = source as ActorTagViewModel;
                if (target is ActorTagViewModel)
                {
                    targetVM = target as ActorTagViewModel;

                    var sourceIndex = m_tags.IndexOf(sourceVM);
                    var targetIndex = m_tags.IndexOf(targetVM);

                    if (sourceIndex == targetIndex)
                        return;

                    // Don't allow re-ordering of the "All" tag
                    if (sourceVM.Name == "All".ToLocalizedString() || targetVM.Name == "All".ToLocalizedString())
                        return;

                    // Only the game's list is moved; m_tags follows through the Move notification.
                    using (UndoManager.BeginTransaction())
                        ProjectManager.Instance.Game.ActorTags.Move(sourceIndex, targetIndex);
                }
                else if (target is ActorViewModel)
                {
                    var targetActorVM = target as ActorViewModel;
                    if (!targetActorVM.Actor.Tags.Contains(sourceVM.Name))
                        targetActorVM.Actor.Tags.Add(sourceVM.Name);
                }
            }
        }

        /// <summary>
        /// True only when both tags are the localized "All" tag.
        /// </summary>
        private static bool IsDraggingWithinAllTab(ActorTagViewModel sourceTagVM, ActorTagViewModel targetTagVM)
        {
            return sourceTagVM.Name == "All".ToLocalizedString() && targetTagVM.Name == "All".ToLocalizedString();
        }

        public void CopyPrototype()
        {
            if (CurrentlySelected != null)
                GSClipboard.SetDataObject(Actor.DeepClone(CurrentlySelected));
        }

        public bool PastePrototype(Actor sourcePrototype)
        {
            // Rejects null and any actor whose Prototype is set, and returns false without adding
            // anything.
            if (sourcePrototype == null || sourcePrototype.Prototype != null)
                return false;

            var prototype = Actor.DeepClone(sourcePrototype);

            if (sourcePrototype.Name != null)
            {
                // The pasted copy gets a name from NextCopyName in prototype mode; the source's
                // own name is left unchanged.
                prototype.Name.Text = UtilityMethods.NextCopyName(
                    sourcePrototype.Name.Text, UtilityMethods.NextNameMode.Prototypes);
            }

            ProjectManager.Instance.Game.AddPrototype(prototype);
            return true;
        }

        public override void Remove(object item)
        {
            if (ProjectManager.Instance.Game == null)
                return;

            if (item is ActorTagViewModel)
            {
                var tagVM = item as ActorTagViewModel;
                if (tagVM.Name == "All".ToLocalizedString())
                    return;

                // Strips the tag from every prototype, then from every actor on every layer of
                // every scene, before dropping it from ActorTags, so no actor is left holding a
                // deleted tag. One undo restores all of it. Scene actors whose Tags is null are
                // skipped.
                using (UndoManager.BeginTransaction())
                {
                    string tagName = tagVM.Name;

                    var prototypes = ProjectManager.Instance.Game.Prototypes;

                    foreach (var prototype in prototypes)
                        prototype.Tags.Remove(tagName);

                    foreach (var scene in ProjectManager.Instance.Game.Scenes)
                    {
                        foreach (var layer in scene.Layers)
                        {
                            foreach (var actor in layer.Actors)
                                actor.Tags?.Remove(tagName);
                        }
                    }

                    ProjectManager.Instance.Game.ActorTags.Remove(tagName);
                }
            }
            else if (item is Actor)
            {
                var prototypeActor = item as Actor;
                ProjectManager.Instance.Game.RemovePrototype(prototypeActor);
            }
            else if (item is ActorViewModel)
            {
                var actorVM = item as ActorViewModel;
                var actor = actorVM.Actor;
                var tagVM = actorVM.ActorTagView;

                // In the "All" view, removing an actor deletes the prototype; under any other tag,
                // it only removes that tag from the actor.
                if (tagVM.Name == "All".ToLocalizedString())
                {
                    ProjectManager.Instance.Game.RemovePrototype(actor);
                    return;
                }
                actor.Tags.Remove(tagVM.Name);

            }
        }

        private void ActorTagsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            var newItems = eventArgs.NewItems;
            var oldItems = eventArgs.OldItems;

            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (newItems == null)
                            break;

                        // Added tags are inserted one after another starting at NewStartingIndex,
                        // matching their order in the game's list.
                        int insertIndex = eventArgs.NewStartingIndex;
                        foreach (object addedTag in newItems)
                            m_tags.Insert(insertIndex++, new ActorTagViewModel(addedTag.ToString()));

                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        m_tags.Move(eventArgs.OldStartingIndex, eventArgs.NewStartingIndex);
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (oldItems == null)
                            break;

                        // Removed tags are matched by name. If no view model matches, Remove
                        // receives null and m_tags stays unchanged.
                        foreach (object oldItem in oldItems)
                            m_tags.Remove(m_tags.FirstOrDefault(item => item.Name == (string)oldItem));

                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        // A reset rebuilds every tag view model from the game's current list.
                        var tags = ProjectManager.Instance.Game.ActorTags;
                        m_tags.Clear();

                        foreach (string tag in tags)
                            m_tags.Add(new ActorTagViewModel(tag));

                        break;
                    }
                // Replacements are not mirrored, so m_tags keeps the old view model for a replaced
                // tag.
                case NotifyCollectionChangedAction.Replace:
                    break;
            }
        }
    }
}
