using Microsoft.Win32;

namespace DrataZo.Utility
{
    /// <summary>
    /// Finds the installed web browsers for the browser previews. A browser that is not
    /// registered keeps its bare program name, which Process.Start looks up itself.
    /// </summary>
    public class BrowserCheck
    {
        private const string AppPathsKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

        private static readonly BrowserCheck s_instance = new BrowserCheck();

        public static BrowserCheck Instance
        {
            get { return s_instance; }
        }

        public string ChromePath { get; private set; } = "chrome.exe";
        public string SafariPath { get; private set; } = "safari.exe";
        public string FirefoxPath { get; private set; } = "firefox.exe";
        public string InternetExplorerPath { get; private set; } = "iexplore.exe";
        public string OperaPath { get; private set; } = "opera.exe";

        /// <summary>
        /// Reads each browser's full path from the App Paths registration (the user's first, then
        /// the machine's).
        /// </summary>
        public void CheckForBrowsers()
        {
            ChromePath = FindBrowser("chrome.exe");
            SafariPath = FindBrowser("safari.exe");
            FirefoxPath = FindBrowser("firefox.exe");
            InternetExplorerPath = FindBrowser("iexplore.exe");
            OperaPath = FindBrowser("opera.exe");
        }

        private static string FindBrowser(string program)
        {
            foreach (var root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (var key = root.OpenSubKey(AppPathsKey + program))
                {
                    var path = key?.GetValue(null) as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        return path.Trim('"');
                    }
                }
            }
            return program;
        }
    }
}
