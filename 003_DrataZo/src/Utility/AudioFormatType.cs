/*
 * Lists six audio formats, from OGG through MP3.
 */
namespace DrataZo.Utility
{
    public enum AudioFormatType
    {
        OGG,
        M4A,
        WAV,
        ASF,
        WMA,
        MP3
    };
}
