/*
 * One-method contract: Refresh takes no arguments and returns nothing.
 */
using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IRefresh
    {
        void Refresh();
    }
}
