using System.ComponentModel;
using System.Windows.Media;
using System.Threading;
using System;

namespace DrataZo.Xaml.ViewModel
{
	public class BehaviorAttributeActorPath : INotifyPropertyChanged
	{
		#region Members
		private PropertyChangedEventHandler propertyChangedHandler;
		private Boolean selected;
		#endregion //Members

		#region Events

		/// <summary>
		/// Method to notify view models on property change
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler current = propertyChangedHandler;
				PropertyChangedEventHandler previous;

				// Delegates are immutable, so each add builds a new combined delegate. It swaps
				// that in only if the field still holds the delegate it was built from, and
				// otherwise retries with the newer value, so concurrent subscribers are not lost.
				do
				{
					previous = current;
					PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref propertyChangedHandler, combined, previous);
				} while (current != previous);
			}
			remove
			{
				PropertyChangedEventHandler current = propertyChangedHandler;
				PropertyChangedEventHandler previous;

				// Same retry loop for removal. Removing a handler that was never added leaves the
				// list unchanged.
				do
				{
					previous = current;
					PropertyChangedEventHandler removed = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref propertyChangedHandler, removed, previous);
				} while (current != previous);
			}
		}

		/// <summary>
		/// Method to notify view models on property change
		/// </summary>
		private void NotifyPropertyChanged(String info)
		{
			if (propertyChangedHandler != null)
				propertyChangedHandler(this, new PropertyChangedEventArgs(info));
		}
		#endregion // Events

		/// <summary>
		/// Contains the object reference for this element
		/// </summary>
		public Object AttributeReference { get; set; }

		/// <summary>
		/// The image to be displayed
		/// </summary>
		public DrawingImage Image { get; set; }

		/// <summary>
		/// The name of the image
		/// </summary>
		public string Name { get; set; }

		#region Public Properties

		/// <summary>
		/// Returns whether or not the selected property is selected
		/// </summary>
		public Boolean Selected
		{
			get { return selected; }
			set
			{
				// Notifies on every set, even when the value does not change.
				selected = value;
				NotifyPropertyChanged("Selected");
			}
		}

		#endregion //Public Properties

		public BehaviorAttributeActorPath()
		{
			this.Selected = false;
		}

		public BehaviorAttributeActorPath(DrawingImage img, String name)
		{
			this.Image = img;
			this.Name = name;
			this.Selected = false;
		}

		private enum AttributeType
		{    
            Actor,      
            Layer,      
            Scene,      
            Game
        }
	}
}
