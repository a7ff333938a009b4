namespace DrataZo.IO
{
    /// <summary>
    /// Base for loading and saving project files by path.
    /// </summary>
    public abstract class Storage
    {
        /// <summary>
        /// Reads the file into obj. Returns false, leaving obj as it was, when the file cannot be
        /// read.
        /// </summary>
        public abstract bool LoadFile<T>(string filePath, ref T obj);
        public abstract void SaveFile<T>(string filePath, T obj);

        /// <summary>
        /// Global flag read during serialization; sound resources use it to choose their file
        /// record.
        /// </summary>
        public static bool PublishForPreview { get; set; }
    }
}
