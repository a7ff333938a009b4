using System;
using System.IO;
using DrataZo.Utility;
using NAudio.Wave;
using Xunit;

namespace DrataZo.Tests.Audio
{
    /// <summary>
    /// The sound preview turns a project's .ogg sound into a WAV file through AudioConverter.
    /// </summary>
    public class AudioConverterTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "audio-" + Guid.NewGuid().ToString("N"));

        public AudioConverterTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void OggBecomesWavWithEverySample()
        {
            string wav = Path.Combine(m_folder, "tone.wav");

            string error = AudioConverter.ConvertAudio("Audio/tone.ogg", wav, AudioFormatType.OGG, AudioFormatType.WAV);

            Assert.Null(error);
            using (var reader = new WaveFileReader(wav))
            {
                Assert.Equal(WaveFormatEncoding.Pcm, reader.WaveFormat.Encoding);
                Assert.Equal(16, reader.WaveFormat.BitsPerSample);
                Assert.Equal(1, reader.WaveFormat.Channels);
                Assert.Equal(8000, reader.WaveFormat.SampleRate);
                // The source holds 0.25 s at 8 kHz.
                Assert.Equal(2000, reader.SampleCount);
            }
        }

        [Fact]
        public void UnreadableOrUnsupportedGivesAnErrorKey()
        {
            string notOgg = Path.Combine(m_folder, "a.ogg");
            File.WriteAllText(notOgg, "not audio");

            Assert.NotNull(AudioConverter.ConvertAudio(notOgg, Path.Combine(m_folder, "a.wav"), AudioFormatType.OGG, AudioFormatType.WAV));
            Assert.NotNull(AudioConverter.ConvertAudio(Path.Combine(m_folder, "missing.ogg"), Path.Combine(m_folder, "b.wav"), AudioFormatType.OGG, AudioFormatType.WAV));
            Assert.NotNull(AudioConverter.ConvertAudio("Audio/tone.ogg", Path.Combine(m_folder, "c.ogg"), AudioFormatType.WAV, AudioFormatType.OGG));
        }
    }
}
