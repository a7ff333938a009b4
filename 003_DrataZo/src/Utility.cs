/*
 * Enums for the results of loading a project, project file formats, screen layouts and build
 * targets.
 */
namespace DrataZo
{
    public enum GameLoadResults
    {
        GamePgfVerionNewer,
        ObjectXmlNotFound,
        ProjectFileNotFound,
        /// <summary>
        /// Success has the value 3, so a default GameLoadResults is GamePgfVerionNewer and not
        /// Success.
        /// </summary>
        Success
    }

    public enum GameProjectFileFormat
    {
        Windows,
        Macintosh
    }

    public enum Platform
    {
        IphoneLandscape,
        IphonePortrait,
        IpadLandscape,
        IpadPortrait,
        LegacyWebGame,
        DrataZoArcade,
        Hd720,
        MacBook
    }

    public enum ePlatformTarget
    {
        Generic,
        IOS,
        Android,
        Masala,
        Windows
    }
}
