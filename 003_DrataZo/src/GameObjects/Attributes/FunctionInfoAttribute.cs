using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A function of the expression language, shown among the attributes of the attribute browser
    /// so it can be picked into an expression. Its Id and Name are the function's name.
    /// </summary>
    [Serializable]
    [XmlRoot("function")]
    public class FunctionInfoAttribute : Attribute
    {
        public FunctionInfoAttribute()
        {
        }

        public FunctionInfoAttribute(FunctionInfo data)
        {
            m_id = data.Name;
            m_name = data.Name;
            Data = data;
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "function"; }
        }

        [XmlIgnore]
        public FunctionInfo Data { get; set; }

        public override Attribute DeepClone()
        {
            return CopyTo(new FunctionInfoAttribute { Data = Data }, true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new FunctionInfoAttribute { Data = Data }, false);
        }
    }
}
