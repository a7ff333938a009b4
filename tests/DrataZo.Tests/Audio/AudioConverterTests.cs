/*
 * Round-trips a generated one-second mono tone through AudioConverter, WAV to OGG and back,
 * checking the codec at each step with FFProbe. It also checks that an unreadable input returns a
 * message instead of throwing. ConvertAudio returns null on success and a message on failure, so
 * both tests assert on that return value. Each test gets a new instance, so each works in its own
 * temporary folder, which Dispose deletes with everything in it.
 */
using System;
using System.IO;
using DrataZo.Utility;
using FFMpegCore;
using Xunit;

namespace DrataZo.Tests.Audio
{
    /// <summary>
    /// A .wav sound is added to a project as OGG, and the sound preview turns the project's OGG
    /// back into a WAV file, both through AudioConverter.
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
        public void WavBecomesOggThatConvertsBackToTheSameWav()
        {
            string wav = Path.Combine(m_folder, "tone.wav"), ogg = Path.Combine(m_folder, "tone.ogg"), back = Path.Combine(m_folder, "back.wav");
            // 22050 samples at 22050 Hz make exactly one second, which is the duration the last
            // assertion expects after the round trip.
            WriteTone(wav, 22050, 22050);

            // After the first conversion the test asserts that the OGG holds Vorbis, and after the
            // second that the WAV is 16-bit little-endian PCM at the original rate and channel
            // count.
            Assert.Null(AudioConverter.ConvertAudio(wav, ogg, AudioFormatType.WAV, AudioFormatType.OGG));
            Assert.Equal("vorbis", FFProbe.Analyse(ogg).PrimaryAudioStream.CodecName);
            Assert.Null(AudioConverter.ConvertAudio(ogg, back, AudioFormatType.OGG, AudioFormatType.WAV));

            var audio = FFProbe.Analyse(back).PrimaryAudioStream;
            Assert.Equal("pcm_s16le", audio.CodecName);
            Assert.Equal(22050, audio.SampleRateHz);
            Assert.Equal(1, audio.Channels);
            Assert.Equal(TimeSpan.FromSeconds(1), audio.Duration);
        }

        [Fact]
        public void UnreadableInputGivesTheErrorKey()
        {
            string notAudio = Path.Combine(m_folder, "a.wav");
            File.WriteAllText(notAudio, "not audio");

            // A text file with a .wav name is enough to make the conversion fail, and the message
            // is compared word for word.
            Assert.Equal("The audio file could not be converted.", AudioConverter.ConvertAudio(notAudio, Path.Combine(m_folder, "a.ogg"), AudioFormatType.WAV, AudioFormatType.OGG));
        }

        /// <summary>Writes a mono 16-bit PCM WAV file of a 440 Hz tone.</summary>
        private static void WriteTone(string path, int sampleRate, int samples)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // The tags are written as char arrays because BinaryWriter.Write(string) adds a
                // length prefix. The RIFF size is the 36 header bytes after it plus 2 bytes per
                // sample.
                writer.Write("RIFF".ToCharArray()); writer.Write(36 + samples * 2); writer.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk is 16 bytes long and declares PCM (1), one channel, the sample
                // rate, a byte rate of rate × 2, a block of 2 bytes and 16 bits per sample.
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(sampleRate); writer.Write(sampleRate * 2); writer.Write((short)2); writer.Write((short)16);
                writer.Write("data".ToCharArray()); writer.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                {
                    // An amplitude of 8000 stays well inside the 16-bit range, so no sample is
                    // clipped.
                    writer.Write((short)(8000 * Math.Sin(2 * Math.PI * 440 * i / sampleRate)));
                }
            }
        }
    }
}
