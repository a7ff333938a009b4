/*
 * Builds one XmlSerializer per type, caches it, and uses it to write and read objects as XML
 * through writers, streams, readers and application resources. MakeXml checks the cache without a
 * lock. On a miss it takes a one-slot semaphore and checks again, so callers racing on the same
 * type generate only one serializer. Every write passes s_namespaces.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace DrataZo
{
    public static class Serializer
    {
        public static XmlSerializer MakeXml(Type type)
        {
            XmlSerializer serializer;
 
            // On a cache hit it returns without locking. ConcurrentDictionary makes this lookup
            // safe while TryAdd runs on another thread.
            if (s_cache.TryGetValue(type, out serializer)) return serializer;
 
            // We don't want multiple threads trying to do the same work.
            s_mutex.Wait();
            try
            {
                // Check the cache again in case two threads raced to the mutex.
                if (s_cache.TryGetValue(type, out serializer)) return serializer;
 
                // Producing a TypeMapping is not expensive.
                XmlReflectionImporter importer = new XmlReflectionImporter();
                // With null overrides and a null default namespace, the mapping comes only from
                // the type and its XML attributes.
                XmlTypeMapping mapping = importer.ImportTypeMapping(type, null, null);
 
                // Generating code to map a TypeMapping is expensive.
                serializer = new XmlSerializer(mapping);
                serializer.UnknownElement += (sender, e) => { }; // Silently drop unknown elements when deserializing.
 
                // Potentially shove our new value in the cache.
                if (s_cache.TryAdd(type, serializer)) return serializer;
                return null;
            }
            finally
            {
                // Released in finally, so a throwing importer or serializer constructor does not
                // leave the semaphore held and block later callers.
                s_mutex.Release();
            }
        }
 
        public static XmlSerializer MakeXml<T>()
        {
            return MakeXml(typeof(T));
        }
 
        /// <summary>
        /// Looks up the serializer once and writes each item to the same writer in turn. An empty
        /// list writes nothing.
        /// </summary>
        public static void WriteManyXml<T>(XmlWriter writer, IEnumerable<T> list)
        {
            var serializer = MakeXml<T>();
            foreach (var item in list)
            {
                serializer.Serialize(writer, item, s_namespaces);
            }
        }
 
        public static void WriteXml<T>(XmlWriter writer, T instance)
        {
            MakeXml<T>().Serialize(writer, instance, s_namespaces);
        }
 
        public static void WriteXml<T>(TextWriter writer, T instance)
        {
            MakeXml<T>().Serialize(writer, instance, s_namespaces);
        }
 
        /// <summary>
        /// Deserializes with the given serializer and casts the result to T. The cast throws if the
        /// object read is not a T.
        /// </summary>
        public static T ReadXml<T>(XmlSerializer serializer, Stream input)
        {
            return ((T)(serializer.Deserialize(input)));
        }
 
        public static T ReadXml<T>(XmlSerializer serializer, StringReader input)
        {
            return ((T)(serializer.Deserialize(input)));
        }
 
        public static T ReadXml<T>(XmlSerializer serializer, XmlReader input)
        {
            return ((T)(serializer.Deserialize(input)));
        }
 
        public static T ReadXml<T>(Stream input)
        {
            var serializer = MakeXml<T>();
            return ReadXml<T>(serializer, input);
        }
 
        public static T ReadXml<T>(StringReader input)
        {
            var serializer = MakeXml<T>();
            return ReadXml<T>(serializer, input);
        }
 
        public static T ReadXml<T>(XmlReader input)
        {
            var serializer = MakeXml<T>();
            return ReadXml<T>(serializer, input);
        }
        
        /// <summary>
        /// typeName is appended to the application pack URI as a resource path. The using block
        /// disposes the stream whether or not deserialization succeeds.
        /// </summary>
        public static T ReadXmlResource<T>(string typeName)
        {
            var stream = Application.GetResourceStream(new Uri("pack://application:,,,/" + typeName, UriKind.RelativeOrAbsolute)).Stream;
            using (stream)
            {
                return ReadXml<T>(stream);
            }
        }

        private static ConcurrentDictionary<Type, XmlSerializer> s_cache = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// An initial count of 1 makes this semaphore a lock that only one thread at a time can
        /// hold inside MakeXml.
        /// </summary>
        private static SemaphoreSlim s_mutex = new SemaphoreSlim(1);
 
        // This is a hack to prevent the serializer from emitting the
        // "xmlns:xsi=..." and "xmlns:xsd=..." attributes for each
        // element.
        private static XmlSerializerNamespaces s_namespaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
    }
}
