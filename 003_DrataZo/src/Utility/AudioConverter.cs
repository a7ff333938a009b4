using FFMpegCore;
using FFMpegCore.Exceptions;

namespace DrataZo.Utility
{
    /// <summary>
    /// Converts audio files between the formats of AudioFormatType. The conversion hands on to the
    /// ffmpeg program (FFMpegCore), which reads any of them and writes OGG (Vorbis), M4A (AAC) or
    /// WAV (16-bit PCM).
    /// </summary>
    public static class AudioConverter
    {
        /// <summary>
        /// Writes the converted file to outputFile. Returns null on success, else the text key of
        /// the error to show.
        /// </summary>
        public static string ConvertAudio(string inputFile, string outputFile, AudioFormatType from, AudioFormatType to)
        {
            string format, codec;
            switch (to)
            {
                case AudioFormatType.OGG: format = "ogg"; codec = "libvorbis"; break;
                case AudioFormatType.M4A: format = "ipod"; codec = "aac"; break;
                case AudioFormatType.WAV: format = "wav"; codec = "pcm_s16le"; break;
                default: return "This audio conversion is not supported.";
            }

            try
            {
                FFMpegArguments.FromFileInput(inputFile)
                    .OutputToFile(outputFile, true, options => options.ForceFormat(format).WithAudioCodec(codec))
                    .ProcessSynchronously();
                return null;
            }
            catch (FFMpegException)
            {
                return "The audio file could not be converted.";
            }
        }
    }
}
