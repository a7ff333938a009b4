namespace DrataZo.Tables
{
    /// <summary>
    /// Column value kinds; 0 means the column has no type yet.
    /// </summary>
    public enum ColumnType
    {
        CTYPE_NOT_DEFINED = 0,
        CTYPE_STRING,
        CTYPE_INT,
        CTYPE_REAL,
        CTYPE_BOOL,
        CTYPE_ANGLE,
        CTYPE_IMAGE,
        CTYPE_SOUND
    };

    /// <summary>
    /// MAX_COLS and MAX_ROWS are both 100, so a full table holds 100 x 100 = 10,000 cells.
    /// </summary>
    public enum TableLimits
    {
        MAX_COLS = 100,
        MAX_ROWS = 100,
        MAX_NAME_LENGTH = 96
    };

    /// <summary>
    /// Bit flags that can be combined; user flags use the low bits and the network pseudo-table
    /// flags use bits 24 to 27.
    /// </summary>
    public enum TableFlags
    {
        // This table can be written to by the user.
        TABLE_WRITABLE = 0x00000001,

        // The width of this table cannot be changed.
        TABLE_FIXED_WIDTH = 0x00000002,

        // The height of this table cannot be changed.
        TABLE_FIXED_HEIGHT = 0x00000004,

        // This table is meant to be displayed to the user.
        TABLE_USER_FACING = 0x00000008,

        // Treat this table as permanent (don't ever delete it) in the runtime.
        TABLE_PERMANENT = 0x00000010,

        // The width and height of this table cannot be changed.
        TABLE_FIXED_FRAMEWORK = 0x00000020,

        // Hidden pseudo-table with games list on server
        TABLE_NETWORK_GAME = 0x01000000,

        // Hidden pseudo-table with players list on server
        TABLE_NETWORK_PLAYER = 0x02000000,

        // Hidden pseudo-table with instances list on server
        TABLE_NETWORK_INSTANCE = 0x04000000,

        // Hidden pseudo-table with achievements list on server
        TABLE_NETWORK_ACHIEVEMENTS = 0x08000000,

        /// <summary>
        /// Equals 0x0F000000, so ANDing with it tests whether a table is any network pseudo-table.
        /// </summary>
        TABLE_NETWORK_MASK = TABLE_NETWORK_ACHIEVEMENTS | TABLE_NETWORK_INSTANCE | TABLE_NETWORK_PLAYER | TABLE_NETWORK_GAME
    };

    /// <summary>
    /// Purpose of a table; 0 is an ordinary table.
    /// </summary>
    public enum TableType
    {
        TTYPE_DEFAULT = 0,
        TTYPE_SCORE,
        TTYPE_ACHIEVEMENT,
        TTYPE_PURCHASE,
        TTYPE_NETWORK
    };

    /// <summary>
    /// Table variant; 0 is the general one.
    /// </summary>
    public enum TableSkew
    {
        TSKEW_GENERAL = 0,
        TSKEW_TENCENT
    };
}
