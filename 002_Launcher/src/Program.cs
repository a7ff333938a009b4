/*
 * Main runs the asynchronous Run to completion and turns any exception into exit code 1 after
 * printing its message. Run has two modes: exactly "--uninstall <productId>" uninstalls, and
 * anything else must be a product id followed by url and file pairs. In the second mode it prints
 * the product's state, queues the pairs, echoes progress and exits 0 only if every download
 * succeeds.
 */
using System;
using System.Threading.Tasks;

namespace Launcher
{
    /// <summary>
    /// The launcher's start: reports the installed product, then downloads the queued files, or
    /// uninstalls the product.
    /// </summary>
    internal static class Program
    {
        internal static int Main(string[] args)
        {
            try
            {
                // GetResult rethrows the task's own exception rather than a wrapping
                // AggregateException, so the catch prints the real message.
                return Run(args).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static async Task<int> Run(string[] args)
        {
            if (args.Length == 2 && args[0] == "--uninstall")
            {
                bool uninstalled = await new InstalledProduct(args[1]).Uninstall();
                Console.WriteLine(uninstalled ? "Uninstalled." : "Not uninstalled.");
                return uninstalled ? 0 : 1;
            }
            // "id u1 f1" (3 args) passes; "id" (1) and "id u1 f1 u2" (4) are rejected because a
            // url lacks its file.
            if (args.Length < 3 || args.Length % 2 == 0)
            {
                Console.Error.WriteLine("Usage: Launcher <productId> <url> <file> [<url> <file>]...\n       Launcher --uninstall <productId>");
                return 1;
            }

            var product = new InstalledProduct(args[0]);
            Console.WriteLine("{0}: {1} {2} {3}", product.ProductID, product.State, product.DisplayName, product.DisplayVersion);

            var downloader = new BulkDownloader();
            // Arguments pair up as (1,2), (3,4) and so on, and the loop never reads past the end
            // because the count is odd.
            for (int index = 1; index < args.Length; index += 2)
                downloader.Add(args[index], args[index + 1]);
            // A null text means a pure progress update, printed as a whole percent; the handler is
            // attached before Execute, so no report is missed.
            downloader.ProgressChanged += (text, progress) => Console.WriteLine(text ?? progress.ToString("P0"));
            return await downloader.Execute() ? 0 : 1;
        }
    }
}
