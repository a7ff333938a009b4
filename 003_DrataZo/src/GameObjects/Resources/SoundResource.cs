using System;
using System.Xml.Serialization;
using DrataZo.Utility;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// A sound effect of the project, kept as an .ogg file in the sounds folder. A WAV copy is
    /// made for previews, whose player reads WAV.
    /// </summary>
    [Serializable]
    public class SoundResource : AudioResource
    {
        public SoundResource()
        {
            m_type = "sound";
        }

        /// <summary>
        /// The WAV copy of the sound, written instead of the .ogg file when the project is saved
        /// for a preview.
        /// </summary>
        [XmlElement("wav")]
        public FileRecord WavFileRecord { get; set; }

        /// <summary>
        /// Converts the sound's .ogg file into the sounds folder; a WAV result becomes the
        /// WavFileRecord.
        /// </summary>
        public override FileRecord ConvertAudio(AudioFormatType to)
        {
            FileRecord record = ConvertAudio(AudioFormatType.OGG, to, FullPathOfOgg);
            if (to == AudioFormatType.WAV)
            {
                WavFileRecord = record;
            }
            return record;
        }
    }
}
