using System;
using System.Collections.Generic;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// Makes the Ids of new game objects: random decimal numbers (they name files and stand in
    /// dotted attribute paths, so they hold only digits), never the same twice until ClearKeys.
    /// </summary>
    public static class KeyGenerator
    {
        private static readonly object ms_lock = new object();
        private static readonly Random ms_random = new Random();
        private static readonly HashSet<string> ms_keys = new HashSet<string>();

        public static string GenerateRandomObjectKey()
        {
            lock (ms_lock)
            {
                string key;
                do
                {
                    key = ms_random.Next(100000000, int.MaxValue).ToString();
                } while (!ms_keys.Add(key));
                return key;
            }
        }

        /// <summary>
        /// Forgets the keys made so far; called before another project is created or loaded.
        /// </summary>
        public static void ClearKeys()
        {
            lock (ms_lock)
            {
                ms_keys.Clear();
            }
        }
    }
}
