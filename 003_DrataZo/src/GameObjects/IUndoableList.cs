/*
 * List contract with property-changing and collection-changed notification, plus a
 * CollectionChanging event typed like CollectionChanged.
 */
using System.ComponentModel;
using System.Collections.Specialized;

using DrataZo.GameObjects;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IUndoableList :IHasProperties, INotifyPropertyChanging, INotifyCollectionChanged
    {
        event NotifyCollectionChangedEventHandler CollectionChanging;
    }
}
