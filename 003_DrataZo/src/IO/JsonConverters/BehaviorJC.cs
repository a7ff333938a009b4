/*
 * Writes a behaviour as a JSON object whose nested content sits in a "_children" array. Which
 * child groups appear is decided by comparing the Class string against fixed names. A RuleBehavior
 * gets, after its attributes, a "conditions" group (only when it has conditions), a "behaviors"
 * group and an "elseBehaviors" group. CompoundBehavior and TimerBehavior get only "behaviors", and
 * InAppPurchaseRestoreItem gets "iapitems". Nested behaviours, conditions and items are handed
 * back to the serializer, so each is written by the converter for its type, and nested behaviours
 * recurse into this method.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using DrataZo.GameObjects.Behaviors;
    using Newtonsoft.Json;
    using System;
    using Attribute = DrataZo.GameObjects.Attributes.Attribute;

    public class BehaviorJC : JC<GameObjects.Behaviors.Behavior>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Behavior bvr = (Behavior)value;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            // The two branches differ only in call order: a RuleBehavior writes enabled before
            // class, and any other class writes class before enabled, so the property order in the
            // JSON changes with the class.
            if (bvr.Class == "RuleBehavior")
            {
                SerializeAttribute(writer, serializer, "enabled", bvr.Enabled);
                SerializeAttribute(writer, serializer, "class", bvr.Class);
            }
            else
            {
                SerializeAttribute(writer, serializer, "class", bvr.Class);
                SerializeAttribute(writer, serializer, "enabled", bvr.Enabled);
            }
            
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // For every class, the attributes are the first element of the array and come before
            // any group object.
            serializer.Serialize(writer, bvr.Attributes);

            // An empty conditions list produces no group at all. The behaviors and elseBehaviors
            // groups below are always written and only lack a _children key when they are empty.
            if (bvr.Class == "RuleBehavior" && bvr.Conditions.Count > 0)
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "conditions");
                writer.WritePropertyName("_children");
                writer.WriteStartArray();

                foreach(Condition condition in bvr.Conditions)
                {
                    serializer.Serialize(writer, condition);
                }
                writer.WriteEndArray();
                writer.WriteEndObject();
            }

            // Class names are exact, case-sensitive string matches. A class named in none of these
            // checks ends up with only its attributes in _children.
            if (bvr.Class == "RuleBehavior" ||
                bvr.Class == "CompoundBehavior" ||
                bvr.Class == "TimerBehavior")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "behaviors");
                if (bvr.Behaviors.Count > 0)
                {
                    writer.WritePropertyName("_children");
                    writer.WriteStartArray();

                    foreach (Behavior behavior in bvr.Behaviors)
                    {
                        serializer.Serialize(writer, behavior);
                    }
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            }

            if (bvr.Class == "RuleBehavior")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "elseBehaviors");
                if (bvr.ElseBehaviors.Count > 0)
                {
                    writer.WritePropertyName("_children");
                    writer.WriteStartArray();

                    foreach (Behavior behavior in bvr.ElseBehaviors)
                    {
                        serializer.Serialize(writer, behavior);
                    }
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            }

            if (bvr.Class == "InAppPurchaseRestoreItem")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "iapitems");
                if (bvr.InAppItems.Count > 0)
                {
                    writer.WritePropertyName("_children");
                    writer.WriteStartArray();

                    foreach (var item in bvr.InAppItems)
                    {
                        serializer.Serialize(writer, item);
                    }
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            }
            // Closes the _children array that was opened before the attributes, then closes the
            // behaviour object.
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
