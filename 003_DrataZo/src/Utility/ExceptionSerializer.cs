/*
 * Writes exceptions to files with BinaryFormatter under names made of a fixed prefix and a new
 * GUID. listFiles finds such files in a folder by that prefix, and loadFromFile reads one back
 * through a binder that resolves only an allowed set of types. A file that cannot be read back for
 * any reason is deleted, so loading each listed file also clears out unreadable ones.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DrataZo.Utility
{
    internal static class ExceptionSerializer
    {
        private static string FNAME_PREFIX = "gsexception_";

        public static string generateUniqueFilename(string inPath)
        {
            return inPath + Path.DirectorySeparatorChar + generateUniqueFilename();
        }

        public static string generateUniqueFilename()
        {
            return FNAME_PREFIX + Guid.NewGuid().ToString();
        }

        public static string saveException(Exception e)
        {
            // Without a folder the exception goes into the user's local application data folder.
            return saveException(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), e);
        }

        public static string saveException(string savePath, Exception e)
        {
            // This is the same join as generateUniqueFilename(inPath); the GUID gives each call a
            // new name, and FileMode.Create would overwrite on a clash.
            string fileName = savePath + Path.DirectorySeparatorChar + generateUniqueFilename();

            IFormatter formatter = new BinaryFormatter();
            using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                formatter.Serialize(stream, e);

            return fileName;
        }

        public static Exception loadFromFile(string fullPathAndFilename)
        {
            try
            {
                IFormatter formatter = new BinaryFormatter();
                // Any type the binder rejects makes Deserialize throw, which lands in the catch
                // below and leads to the file being deleted.
                formatter.Binder = new ExceptionBinder();
                using (Stream stream = new FileStream(fullPathAndFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    return (Exception)formatter.Deserialize(stream);
            }
            catch (Exception)
            {
            }

            // the file could not be read, so remove it
            try
            {
                // Reached only when opening, reading or casting failed; errors from the delete are
                // ignored as well, and null is returned.
                File.Delete(fullPathAndFilename);
            }
            catch (Exception)
            {
            }

            return null;
        }

        public static string[] listFiles(string fullPath)
        {
            string mask = FNAME_PREFIX + "*";
            return Directory.GetFiles(fullPath, mask, SearchOption.TopDirectoryOnly);
        }

        // only lets exception types and the plain data they carry be read back
        private sealed class ExceptionBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type that cannot be resolved yields null here instead of throwing, and is then
                // refused like a disallowed one.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                    throw new SerializationException("Type not allowed: " + typeName);

                return type;
            }

            private static bool IsAllowedType(Type type)
            {
                // Arrays, including nested ones such as string[][], are judged by their innermost
                // element type.
                while (type.IsArray)
                    type = type.GetElementType();

                // The last test admits ListDictionaryInternal and any type whose full name starts
                // with it, such as its nested types.
                return typeof(Exception).IsAssignableFrom(type)
                    || type.IsPrimitive
                    || type == typeof(string)
                    || (type.FullName != null && type.FullName.StartsWith("System.Collections.ListDictionaryInternal", StringComparison.Ordinal));
            }
        }
    }
}
