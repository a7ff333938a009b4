/*
 * Reads the system clock as a Unix timestamp in whole seconds.
 */
using System;

namespace DrataZo
{
    public static class UnixTime
    {
        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long Now
        {
            // The fraction of the current second is dropped.
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
