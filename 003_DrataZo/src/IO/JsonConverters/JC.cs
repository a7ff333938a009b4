using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.IO.JsonConverters
{
    /// <summary>
    /// Base converter for one exact type T; it only writes JSON, and reading always throws.
    /// </summary>
    public abstract class JC<T> : JsonConverter
    {
        /// <summary>
        /// Writes all JSON attributes by using the supplied writer.
        /// </summary>
        protected void SerializeAttributes(JsonWriter writer, object value, JsonSerializer serializer)
        {
            #region Classic attributes
            // Properties come out in a fixed order: _type, name, id, GSCVersion, PGFVersion, then
            // _children, then _text. Null names and ids are omitted, but type and version values
            // are always written.
            if (value is IType)
            { SerializeAttribute(writer, serializer, "_type", (value as IType).Type); }

            if (value is IName && (value as IName).Name != null)
            { SerializeAttribute(writer, serializer, "name", (value as IName).Name); }

            if (value is IId && (value as IId).Id != null)
            { SerializeAttribute(writer, serializer, "id", (value as IId).Id); }

            if (value is IGSCVersion)
            { SerializeAttribute(writer, serializer, "GSCVersion", (value as IGSCVersion).GSCVersion); }

            if (value is IPGFVersion)
            { SerializeAttribute(writer, serializer, "PGFVersion", (value as IPGFVersion).PGFVersion); }
            #endregion

            #region Expression attributes

            if (value is IExpression)
            {
                Expression expression = (value as IExpression).Expression;

                // A missing expression and an empty one are treated alike, and neither writes
                // _children. When present, the expression is serialized as the only element of the
                // array.
                if(expression!=null?expression.ExpressionComponents.Count > 0 : false)
                {
                    writer.WritePropertyName("_children");

                    writer.WriteStartArray();

                    serializer.Serialize(writer, expression);

                    writer.WriteEndArray();
                }
            }

            #endregion

            #region Text attributes
            // Plain text is written only when no expression is set, so an attribute never carries
            // both. The cast assumes every IText value is an Attribute.
            if (value is IText && ((Attribute)value).Expression == null)
            {
                string text = (value as IText).Text;

                // hack: mimic the behavior of previous versions of the editor
                if (value is TextAttribute || value is ImageAttribute)
                {
                    // For these two types a null text becomes "", so _text is always present; for
                    // other types a null text leaves _text out.
                    text = text == null ? "" : text;
                }

                if (text != null)
                {
                    writer.WritePropertyName("_text");

                    writer.WriteValue(text);
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes a JSON attribute by using the supplied writer.
        /// </summary>
        protected void SerializeAttribute(JsonWriter writer, JsonSerializer serializer, string name, object value)
        {
            writer.WritePropertyName(name);

            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// JSON deserializations are not currently supported by the Editor.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns "true" when this JSON converter supports serializations of the specified value type.
        /// </summary>
        public override bool CanConvert(Type valueType)
        {
            // valueType is often a base type, so we check the exact type instead. hopefully will this solve such issues
            return (valueType == typeof(T));
        }
    }
}
