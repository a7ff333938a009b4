/*
 * Adds a string key and a revert-from-object method to property-change notifications.
 */
using System.ComponentModel;

namespace DrataZo.GameObjects
{
	public interface IUndoable : INotifyPropertyChanging, INotifyPropertyChanged
	{

		string UndoKey { get; set; }
		void RevertTo(object copyFrom);
	}
}
