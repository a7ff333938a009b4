using System.ComponentModel;

namespace DrataZo.Xaml.ViewModel
{
	/// <summary>
	/// Base for category view models whose edit operations do nothing by default; AddItem and
	/// AddItems return false, so callers see nothing added unless a subclass overrides them.
	/// </summary>
	public abstract class CategoryViewModel : INotifyPropertyChanged
	{
		public virtual void Remove(object item)
		{
			// Do nothing by default;
		}

		public virtual void Add()
		{
			// Do nothing by default
		}

		public virtual void MoveItem(object source, object target)
		{
			// Do nothing by default
		}

		public virtual bool AddItem(string fileName)
		{
			return false;
		}

		public virtual bool AddItems(string[] files)
		{
			return false;
		}

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			// Copied to a local so that an unsubscribe between the null check and the call can't
			// leave it null.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion
	}
}
