using System;
using System.IO;
using DrataZo.Utility;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// A music track of the project, kept in the sounds folder under its own file name and
    /// format (m4a, mp3, asf or wma).
    /// </summary>
    [Serializable]
    public class MusicResource : AudioResource
    {
        public MusicResource()
        {
            m_type = "music";
        }

        /// <summary>
        /// Converts the music file, whose format is read from its extension, into the sounds
        /// folder.
        /// </summary>
        public override FileRecord ConvertAudio(AudioFormatType to)
        {
            string path = FullPathOfMusic;
            AudioFormatType from;
            if (!Enum.TryParse(Path.GetExtension(path).TrimStart('.'), true, out from))
            {
                return null;
            }
            return ConvertAudio(from, to, path);
        }
    }
}
