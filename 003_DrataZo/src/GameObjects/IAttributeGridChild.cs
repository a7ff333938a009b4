/*
 * Gives an object a settable link to the AttributeGrid control that holds it.
 */
using System.Xml.Serialization;


using DrataZo.Xaml.Controls;

namespace DrataZo.GameObjects
{
    public interface IAttributeGridChild
    {
        AttributeGrid ParentGrid { get; set; }
    }
}
