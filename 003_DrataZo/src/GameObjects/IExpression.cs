/*
 * Marks a type that carries an Expression object that can be set.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IExpression
    {
        Expression Expression { get; set; }
    }
}
