using System;
using System.IO;
using NAudio.Wave;
using NVorbis;

namespace DrataZo.Utility
{
    /// <summary>
    /// Converts audio files between the formats of AudioFormatType. Ogg Vorbis is decoded to WAV
    /// (NVorbis, NAudio); no encoder for the other directions is at hand, so they answer with an
    /// error.
    /// </summary>
    public static class AudioConverter
    {
        /// <summary>
        /// Writes the converted file to outputFile. Returns null on success, else the text key of
        /// the error to show.
        /// </summary>
        public static string ConvertAudio(string inputFile, string outputFile, AudioFormatType from, AudioFormatType to)
        {
            if (from != AudioFormatType.OGG || to != AudioFormatType.WAV)
            {
                return "This audio conversion is not supported.";
            }

            try
            {
                using (var reader = new VorbisReader(inputFile))
                {
                    WaveFileWriter.CreateWaveFile16(outputFile, new VorbisSampleProvider(reader));
                }
                return null;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is ArgumentException)
            {
                return "The audio file could not be converted.";
            }
        }

        /// <summary>
        /// Hands the decoded samples of an Ogg Vorbis stream to NAudio.
        /// </summary>
        private class VorbisSampleProvider : ISampleProvider
        {
            private readonly VorbisReader m_reader;

            public VorbisSampleProvider(VorbisReader reader)
            {
                m_reader = reader;
                WaveFormat = WaveFormat.CreateIeeeFloatWaveFormat(reader.SampleRate, reader.Channels);
            }

            public WaveFormat WaveFormat { get; private set; }

            public int Read(float[] buffer, int offset, int count)
            {
                return m_reader.ReadSamples(buffer, offset, count);
            }
        }
    }
}
