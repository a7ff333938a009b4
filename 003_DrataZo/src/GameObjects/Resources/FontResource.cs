using System;
using System.IO;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// A font of the project, kept in the fonts folder under its own file name.
    /// </summary>
    [Serializable]
    public class FontResource : Resource
    {
        public FontResource()
        {
            m_type = "font";
        }

        /// <summary>
        /// Copies the font into the project's fonts folder, unless it already is the project copy.
        /// </summary>
        public FontResource(string path) : this()
        {
            Name = Path.GetFileNameWithoutExtension(path);
            string fileName = Path.GetFileName(path);
            string target = ProjectManager.Instance.FullProjectPath + Globals.GSFontsPath + fileName;
            if (path != target)
            {
                File.Copy(path, target, true);
            }

            FileRecord = new FileRecord { Name = fileName, Size = new FileInfo(target).Length.ToString() };
        }

        [XmlIgnore]
        public override string Type
        {
            get { return m_type; }
        }
    }
}
