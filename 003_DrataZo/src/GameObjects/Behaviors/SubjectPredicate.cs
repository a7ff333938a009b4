using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// The left-hand operand of an expression condition ("number" or "string"), read from
    /// NumberSubject.xml or StringSubject.xml; the condition's Predicate holds the comparison and
    /// the right-hand operand.
    /// </summary>
    [Serializable]
    [XmlRoot("subjectPredicate")]
    public class SubjectPredicate : Predicate
    {
    }
}
