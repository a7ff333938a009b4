using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Launcher
{
    internal static class Utility
    {
        private const int MaxTries = 3;

        /// <summary>
        /// Runs a web call, trying it again after a network or stream error; the last error is
        /// rethrown. The callers' loops resume from the bytes they already have.
        /// </summary>
        public static async Task RetryWebRequest(Func<Task> request)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    await request().ConfigureAwait(false);
                    return;
                }
                catch (Exception e) when ((e is WebException || e is IOException) && attempt < MaxTries)
                {
                    await Task.Delay(500 * attempt).ConfigureAwait(false);
                }
            }
        }
    }
}
