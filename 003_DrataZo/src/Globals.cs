namespace DrataZo
{
    /// <summary>
    /// Project-wide values: the device resolutions a game targets (the numbers are the platform
    /// indexes stored in the game and used as the tags of the resolution lists) and the folders of
    /// a project, relative to the project folder.
    /// </summary>
    public static class Globals
    {
        public enum GSDeviceResolution
        {
            GSResolutionLegacyIPhoneLandscape,
            GSResolutionLegacyIPhonePortrait,
            GSResolutionDrataZoWeb,
            GSResolutionIPadLandscape,
            GSResolutionIPadPortrait,
            GSResolutionHD,
            GSResolutionMacbook,
            GSResolutionDrataZoArcade,
            GSResolutionNookLandscape,
            GSResolutionNookPortrait,
            GSResolutionKindleLandscape,
            GSResolutionKindlePortrait,
            GSResolutionIPhoneLandscape,
            GSResolutionIPhonePortrait,
            GSResolutionIPhone6Landscape,
            GSResolutionIPhone6Portrait,
            GSResolutionIPhone6PlusLandscape,
            GSResolutionIPhone6PlusPortrait
        }

        public const string GSImagesPath = "\\images\\";
        public const string GSSoundsPath = "\\sounds\\";
        public const string GSFontsPath = "\\fonts\\";
        public const string GSScreenshotsPath = "\\screenshots\\";
        public const string GSTablesPath = "\\tables\\";
        public const string GSScenesPath = "\\scenes\\";
        public const string GSBehaviorsPath = "\\behaviors\\";
        public const string GSActorsPath = "\\actors\\";

        /// <summary>
        /// The "Name" column of the purchase table (Id, Consumable, Name, Price, State).
        /// </summary>
        public const int PURCHASE_TABLE_DESCRIPTION_INDEX = 2;
    }
}
