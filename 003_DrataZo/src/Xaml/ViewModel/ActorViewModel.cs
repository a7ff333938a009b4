/*
 * View model linking an actor to the tag view model it is listed under, so that tag can be taken
 * off the actor.
 */
using System.Collections.Generic;
using System.Windows;
using DrataZo.GameObjects.Resources;
using Microsoft.Win32;
using DrataZo.GameObjects.Behaviors;

namespace DrataZo.Xaml.ViewModel
{
    using DrataZo.Xaml.ViewModel.Library;

    public class ActorViewModel : CategoryViewModel
    {


        private DrataZo.GameObjects.Actor m_actor;
        private ActorTagViewModel m_parent;

        public ActorViewModel(DrataZo.GameObjects.Actor actor, ActorTagViewModel parentTag)
        {
            Actor = actor;
            this.m_parent = parentTag;
        }

        public DrataZo.GameObjects.Actor Actor
        {
            get
            {
                return this.m_actor;
            }
            set
            {
                this.m_actor = value;
            }
        }

        public ActorTagViewModel ActorTagView
        {
            get { return this.m_parent; }
            private set { this.m_parent = value; }
        }

        /// <summary>
        /// Removes by the parent tag's Name from the actor's Tags, so both the actor and the parent
        /// tag must be set or this throws a NullReferenceException.
        /// </summary>
        public void RemoveTag()
        {
            m_actor.Tags.Remove(m_parent.Name);
        }

        public override void Remove(object item)
        {
        }

    }
}
