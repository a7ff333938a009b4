using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using DrataZo.GameObjects;
using DrataZo.Utility;

namespace DrataZo.Xaml.ViewModel.Library
{
    /// <summary>
    /// One actor tag of the actor library: the game's prototypes that carry the tag, in the
    /// game's prototype order. The localized "All" tag holds every prototype.
    /// </summary>
    public class ActorTagViewModel : CategoryViewModel
    {
        private readonly string m_name;
        private readonly Game m_game;
        private readonly ObservableCollection<ActorViewModel> m_children = new ObservableCollection<ActorViewModel>();

        /// <summary>
        /// Prototypes whose tag lists are watched, so a tag added or removed moves the actor in or
        /// out of this tag.
        /// </summary>
        private readonly HashSet<Actor> m_watched = new HashSet<Actor>();

        public ActorTagViewModel(string tag)
        {
            m_name = tag;
            m_game = ProjectManager.Instance.Game;
            if (m_game != null)
            {
                m_game.PropertyChanged += Game_PropertyChanged;
            }
            Refresh();
        }

        public string Name
        {
            get { return m_name; }
        }

        public ObservableCollection<ActorViewModel> Children
        {
            get { return m_children; }
        }

        private bool IsAll
        {
            get { return m_name == "All".ToLocalizedString(); }
        }

        private void Game_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Prototypes")
            {
                Refresh();
            }
        }

        private void Tags_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Brings the children in step with the game: view models of actors that left are dropped,
        /// new ones inserted and the rest moved into place, so existing rows keep their state.
        /// </summary>
        private void Refresh()
        {
            var actors = new List<Actor>();
            if (m_game != null)
            {
                foreach (var prototype in m_game.Prototypes)
                {
                    if (!IsAll && m_watched.Add(prototype) && prototype.Tags != null)
                    {
                        prototype.Tags.CollectionChanged += Tags_CollectionChanged;
                    }
                    if (IsAll || (prototype.Tags != null && prototype.Tags.Contains(m_name)))
                    {
                        actors.Add(prototype);
                    }
                }
            }

            for (int i = m_children.Count - 1; i >= 0; i--)
            {
                if (!actors.Contains(m_children[i].Actor))
                    m_children.RemoveAt(i);
            }

            for (int i = 0; i < actors.Count; i++)
            {
                var existing = m_children.FirstOrDefault(child => child.Actor == actors[i]);
                if (existing == null)
                    m_children.Insert(i, new ActorViewModel(actors[i], this));
                else if (m_children.IndexOf(existing) != i)
                    m_children.Move(m_children.IndexOf(existing), i);
            }
        }
    }
}
