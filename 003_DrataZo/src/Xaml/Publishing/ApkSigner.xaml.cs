/*
 * Signs an Android APK from a WPF dialog by running external command-line tools: keytool to list
 * or create keys, jarsigner to sign, and zipalign to align the signed file. The tool paths are
 * restored from RegistryPersister and, when empty, looked up under Program Files; the keystore
 * path and key name come from the Android settings. Dependency properties hold the form state. The
 * IDataErrorInfo indexer validates the tool and APK paths, and the command CanExecute handlers
 * enable actions based on those checks and the password boxes. A run loads or creates a keystore,
 * then picks or enters a key alias. SignApk_Executed then generates the key if it is new, asks for
 * an output path, signs to a temporary file, aligns that into the final file and saves the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32; //open file dialog box
using System.Diagnostics; //used to start .jar application
using System.IO; //used to check if loation of .jar application exists
using System.Collections;
using DrataZo.Properties;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.ComponentModel;

namespace DrataZo.Xaml.Publishing
{

    public partial class ApkSigner : Window, IDataErrorInfo
    {

        /// <summary>
        /// Set once by the constructor from getAndroidToolsDir and null when no build-tools folder
        /// exists. It is where zipalign.exe is looked up and where the zipalign browse dialog
        /// starts.
        /// </summary>
        private DirectoryInfo _androidToolsDir;
        /// <summary>
        /// Set once by the constructor from getJavaBinDir and null when no Java folder exists. It
        /// is where keytool.exe and jarsigner.exe are looked up and where their browse dialogs
        /// start.
        /// </summary>
        private DirectoryInfo _javaBinDir;

        /// <summary>
        /// The string properties are registered without metadata, so they start as null, which
        /// every path check below treats the same as empty.
        /// </summary>
        public static readonly DependencyProperty KeystorePathProperty = DependencyProperty.Register("KeystorePath", typeof(String), typeof(ApkSigner));
        /// <summary>
        /// The new/existing pairs default to existing (false/true), so the form opens in select
        /// mode until the constructor or a button changes it.
        /// </summary>
        public static readonly DependencyProperty IsNewKeystoreProperty = DependencyProperty.Register("IsNewKeystore", typeof(Boolean), typeof(ApkSigner), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsExistingKeystoreProperty = DependencyProperty.Register("IsExistingKeystore", typeof(Boolean), typeof(ApkSigner), new UIPropertyMetadata(true));

        public static readonly DependencyProperty KeyNameProperty = DependencyProperty.Register("KeyName", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty IsNewKeyProperty = DependencyProperty.Register("IsNewKey", typeof(Boolean), typeof(ApkSigner), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsExistingKeyProperty = DependencyProperty.Register("IsExistingKey", typeof(Boolean), typeof(ApkSigner), new UIPropertyMetadata(true));

        public static readonly DependencyProperty KeytoolPathProperty = DependencyProperty.Register("KeytoolPath", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty JarsignerPathProperty = DependencyProperty.Register("JarsignerPath", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty ZipalignPathProperty = DependencyProperty.Register("ZipalignPath", typeof(String), typeof(ApkSigner));

        public static readonly DependencyProperty UnsignedApkPathProperty = DependencyProperty.Register("UnsignedApkPath", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty SignedApkPathProperty = DependencyProperty.Register("SignedApkPath", typeof(String), typeof(ApkSigner));

        public static readonly DependencyProperty CertNameProperty = DependencyProperty.Register("CertName", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty CertOrgUnitProperty = DependencyProperty.Register("CertOrgUnit", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty CertOrgProperty = DependencyProperty.Register("CertOrg", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty CertCityProperty = DependencyProperty.Register("CertCity", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty CertStateProperty = DependencyProperty.Register("CertState", typeof(String), typeof(ApkSigner));
        public static readonly DependencyProperty CertCountryProperty = DependencyProperty.Register("CertCountry", typeof(String), typeof(ApkSigner));

        public String KeystorePath
        {
            get { return (String)GetValue(KeystorePathProperty); }
            set { SetValue(KeystorePathProperty, value); }
        }

        /// <summary>
        /// The setter keeps IsExistingKeystore as the complement only when the value goes through
        /// this wrapper. WPF bindings and direct SetValue calls on IsNewKeystoreProperty bypass it.
        /// </summary>
        public Boolean IsNewKeystore
        {
            get { return (Boolean)GetValue(IsNewKeystoreProperty); }
            set {
                SetValue(IsNewKeystoreProperty, value);
                SetValue(IsExistingKeystoreProperty, !value);
            }
        }

        public String KeyName
        {
            get { return (String)GetValue(KeyNameProperty); }
            set { SetValue(KeyNameProperty, value); }
        }

        /// <summary>
        /// Same pairing as IsNewKeystore: IsExistingKey follows only through this wrapper.
        /// </summary>
        public Boolean IsNewKey
        {
            get { return (Boolean)GetValue(IsNewKeyProperty); }
            set {
                SetValue(IsNewKeyProperty, value);
                SetValue(IsExistingKeyProperty, !value);
            }
        }

        //keytool and jarsigner binaries ship with JRE / JDK.
        public String KeytoolPath
        {
            get { return (String)GetValue(KeytoolPathProperty); }
            set
            {
                // The value is written to RegistryPersister before the dependency property, so a
                // path picked in a dialog stays stored even if the window is then cancelled. The
                // constructor's load from RegistryPersister writes the same value back.
                RegistryPersister.AndroidKeytoolPath = value;
                SetValue(KeytoolPathProperty, value);
            }
        }

        public String JarsignerPath
        {
            get { return (String)GetValue(JarsignerPathProperty); }
            set
            {
                // Stored in RegistryPersister on every assignment, like KeytoolPath.
                RegistryPersister.AndroidJarsignerPath = value;
                SetValue(JarsignerPathProperty, value);
            }
        }

        //zipaling ships with Android SDK

        public String ZipalignPath
        {
            get { return (String)GetValue(ZipalignPathProperty); }
            set
            {
                // Stored in RegistryPersister on every assignment, like KeytoolPath.
                RegistryPersister.AndroidZipalignPath = value;
                SetValue(ZipalignPathProperty, value);
            }
        }

        public String UnsignedApkPath
        {
            get { return (String)GetValue(UnsignedApkPathProperty); }
            set { SetValue(UnsignedApkPathProperty, value); }
        }

        public String SignedApkPath
        {
            get { return (String)GetValue(SignedApkPathProperty); }
            set { SetValue(SignedApkPathProperty, value); }
        }

        public String CertName
        {
            get { return (String)GetValue(CertNameProperty); }
            set { SetValue(CertNameProperty, value); }
        }

        public String CertOrgUnit
        {
            get { return (String)GetValue(CertOrgUnitProperty); }
            set { SetValue(CertOrgUnitProperty, value); }
        }

        public String CertOrg
        {
            get { return (String)GetValue(CertOrgProperty); }
            set { SetValue(CertOrgProperty, value); }
        }

        public String CertCity
        {
            get { return (String)GetValue(CertCityProperty); }
            set { SetValue(CertCityProperty, value); }
        }

        public String CertState
        {
            get { return (String)GetValue(CertStateProperty); }
            set { SetValue(CertStateProperty, value); }
        }

        public String CertCountry
        {
            get { return (String)GetValue(CertCountryProperty); }
            set { SetValue(CertCountryProperty, value); }
        }

        /// <summary>
        /// Wraps a value in double quotes by the Windows argument-parsing rules so it reaches the
        /// tool as one argument; null becomes "". Example: a"b becomes "a\"b", and x\"y becomes
        /// "x\\\"y", because the backslashes before a quote are doubled and the quote itself is
        /// escaped.
        /// </summary>
        private static string QuoteString(string value)
        {
            //escape embedded quotes (and the backslashes before them) so a value stays a single argument.
            var escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they don't escape the closing quote added next.
            // Example: C:\keys\ becomes "C:\keys\\", which parses back to C:\keys\.
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        private static ProcessStartInfo CreateToolProcessStartInfo(string toolPath, string args)
        {
            // Standard output is captured; the callers read it to the end and treat what they
            // find as the tool's result (zipalign's caller adds standard error).
            var psi = new ProcessStartInfo(toolPath, args);
            psi.RedirectStandardOutput = true;
            // Redirecting output and editing EnvironmentVariables both need UseShellExecute false.
            // CreateNoWindow keeps a console from flashing while the tool runs.
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;

            //try to fix case-sensitive tools that fail on Turkish systems or otherwise.
            if (psi.EnvironmentVariables.ContainsKey("JAVA_TOOL_OPTIONS"))
            {
                // Add throws on a key that already exists, so an inherited value must be removed
                // first. Any options the user had set for Java are therefore dropped for these
                // tools.
                psi.EnvironmentVariables.Remove("JAVA_TOOL_OPTIONS");
            }
            // Forcing English keeps the JVM's localized messages in English, and the later text
            // checks such as "password was incorrect" and "jar signed." depend on that.
            psi.EnvironmentVariables.Add("JAVA_TOOL_OPTIONS", "-Duser.language=en");

            return psi;
        }

        /// <summary>
        /// Static routed commands; the first argument is the display text and the second the
        /// command name.
        /// </summary>
        public static RoutedUICommand LoadKeysCommand = new RoutedUICommand("Select existing key", "LoadKeys", typeof(ApkSigner));

        public static RoutedUICommand NewKeyCommand = new RoutedUICommand("Create new key", "NewKey", typeof(ApkSigner));

        public static RoutedUICommand SignApkCommand = new RoutedUICommand("Sign...", "SignApk", typeof(ApkSigner));

        public ApkSigner()
        {
            this.InitializeComponent();

            // The stored keystore path may contain %VAR% tokens, which are expanded here. The key
            // name comes from the settings, and the three tool paths come from RegistryPersister
            // through their setters.
            KeystorePath = Environment.ExpandEnvironmentVariables(DrataZo.Properties.Android.Default.KeystorePath);
            KeyName = Android.Default.KeyName;
            KeytoolPath = RegistryPersister.AndroidKeytoolPath;
            JarsignerPath = RegistryPersister.AndroidJarsignerPath;
            ZipalignPath = RegistryPersister.AndroidZipalignPath;

            // Discovery runs on every open, even when all three paths are known, because the
            // browse dialogs use these folders as starting points.
            _androidToolsDir = getAndroidToolsDir();
            _javaBinDir = getJavaBinDir();

            // Only empty paths are filled in. A stored path whose file is gone is kept, and the
            // indexer reports it. A found path goes to Android.Default here and to
            // RegistryPersister through the property setter.
            if (string.IsNullOrEmpty(KeytoolPath))
            {
                var keytoolFile = new FileInfo(_javaBinDir + "\\keytool.exe");
                if (keytoolFile.Exists)
                {
                    Android.Default.KeytoolPath = KeytoolPath = keytoolFile.FullName;
                    Android.Default.Save();
                }
            }

            if (string.IsNullOrEmpty(JarsignerPath))
            {
                var jarsignerFile = new FileInfo(_javaBinDir + "\\jarsigner.exe");
                if (jarsignerFile.Exists)
                {
                    Android.Default.JarsignerPath = JarsignerPath = jarsignerFile.FullName;
                    Android.Default.Save();
                }
            }

            if (string.IsNullOrEmpty(ZipalignPath))
            {
                var zipalignFile = new FileInfo(_androidToolsDir + "\\zipalign.exe");
                if (zipalignFile.Exists)
                {
                    Android.Default.ZipalignPath = ZipalignPath = zipalignFile.FullName;
                    Android.Default.Save();
                }
            }

            // A stored keystore path whose file no longer exists switches the form to creating a
            // new keystore and a new key. An empty path leaves the existing-keystore defaults in
            // place.
            if ((!string.IsNullOrEmpty(KeystorePath)) && (!File.Exists(KeystorePath)))
            {
                useExistingKeystore(false);
            }
        }

        /// <summary>
        /// The default constructor runs first, so settings and tool discovery are done before the
        /// APK path is filled in for the caller.
        /// </summary>
        public ApkSigner(string apkPath) : this()
        {
            UnsignedApkPath = apkPath;
        }

        /// <summary>
        /// IDataErrorInfo per-property check: returns an error message for the named property, or
        /// null when it is valid. The four path properties share one rule: empty gives a browse
        /// prompt, an existing file gives null, anything else is a missing path. Every other name,
        /// including KeystorePath and the certificate fields, yields null.
        /// </summary>
        public string this[string name]
        {
            get
            {
                switch (name)
                {
                    case "KeytoolPath":
                        if (string.IsNullOrEmpty(KeytoolPath))
                            return "Please browse to file location";
                        else if (File.Exists(KeytoolPath))
                            return null;
                        else
                            return "Selected path does not exist";
                    case "JarsignerPath":
                        if (string.IsNullOrEmpty(JarsignerPath))
                            return "Please browse to file location";
                        else if (File.Exists(JarsignerPath))
                            return null;
                        else
                            return "Selected path does not exist";
                    case "ZipalignPath":
                        if (string.IsNullOrEmpty(ZipalignPath))
                            return "Please browse to file location";
                        else if (File.Exists(ZipalignPath))
                            return null;
                        else
                            return "Selected path does not exist";
                    case "UnsignedApkPath":
                        if (string.IsNullOrEmpty(UnsignedApkPath))
                            return "Please browse to file location";
                        else if (File.Exists(UnsignedApkPath))
                            return null;
                        else
                            return "Selected path does not exist";
                }

                return null;
            }
        }

        private DirectoryInfo getAndroidToolsDir()
        {
            // Tries Program Files first. The x86 folder is tried only on a 64-bit OS and only when
            // the first folder is missing.
            var d = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Android\\android-sdk\\build-tools\\");

            if ((!d.Exists) && Environment.Is64BitOperatingSystem)
            {
                d = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Android\\android-sdk\\build-tools\\");
            }

            if (d.Exists)
            {
                //pick the most recently updated build-tools version that has an actual zipalign file.
                var toolsSubDirs = d.GetFileSystemInfos("*").OrderByDescending(fsi => fsi.CreationTime);
                // Entries are ordered by creation time, newest first, not by version number. For
                // example, a 30.0.3 folder created after 33.0.0 is checked first. Files in the
                // folder are listed too, but a file never has a zipalign.exe under it, so it is
                // skipped.
                foreach (var subDir in toolsSubDirs)
                {
                    var check = new FileInfo(subDir.FullName + "\\zipalign.exe");
                    if (check.Exists)
                    {
                        d = new DirectoryInfo(subDir.FullName);
                        return d;
                    }
                }
            }

            // If no subfolder holds zipalign.exe, the build-tools folder itself is returned. The
            // constructor then looks for zipalign.exe directly in it.
            if (!d.Exists)
                return null;

            return d;
        }

        /// <summary>
        /// Works like getAndroidToolsDir, but considers only entries whose names start with jdk and
        /// returns the first one, newest creation time first, that has a bin folder. When none
        /// does, the Java folder itself is returned, or null if no Java folder exists.
        /// </summary>
        private DirectoryInfo getJavaBinDir()
        {
            var d = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Java\\");

            if ((!d.Exists) && Environment.Is64BitOperatingSystem)
            {
                d = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Java\\");
            }

            if (d.Exists)
            {
                //pick the most recently updated JDK version that has an actual bin folder.
                var jdks = d.GetFileSystemInfos("jdk*").OrderByDescending(fsi => fsi.CreationTime);
                foreach (var jdk in jdks)
                {
                    var check = new DirectoryInfo(jdk.FullName + "\\bin\\");
                    if (check.Exists)
                    {
                        d = check;
                        return d;
                    }
                }
            }

            if (!d.Exists)
                return null;

            return d;
        }

        /// <summary>
        /// Cancelling leaves KeytoolPath unchanged. A chosen file is assigned through the property,
        /// so it is stored at once and then checked by the indexer.
        /// </summary>
        private void KeytoolBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Title = "Select keytool.exe",
                Filter = "Keytool|keytool.exe"
            };

            var keytoolDir = _javaBinDir;

            if ((keytoolDir != null) && (keytoolDir.Exists))
            {
                fileDialog.InitialDirectory = keytoolDir.FullName;
            }

            var result = fileDialog.ShowDialog();

            if (result == true)
            {
                KeytoolPath = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Same flow as the keytool browse, starting in the Java bin folder when one was found.
        /// </summary>
        private void JarsignerBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Title = "Select jarsigner.exe",
                Filter = "Jarsigner|jarsigner.exe"
            };

            var jarsignerDir = _javaBinDir;

            if ((jarsignerDir != null) && (jarsignerDir.Exists))
            {
                fileDialog.InitialDirectory = jarsignerDir.FullName;
            }

            var result = fileDialog.ShowDialog();

            if (result == true)
            {
                JarsignerPath = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Same flow, starting in the build-tools folder that holds zipalign when one was found.
        /// </summary>
        private void ZipalignBrowseButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog
            {
                Title = "Select zipalign.exe",
                Filter = "Zipalign|zipalign.exe"
            };

            var zipalignDir = _androidToolsDir;

            if ((zipalignDir != null) && (zipalignDir.Exists))
            {
                fileDialog.InitialDirectory = zipalignDir.FullName;
            }

            var result = fileDialog.ShowDialog();

            if (result == true)
            {
                ZipalignPath = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Sets the key mode and always hides the overlay label. A caller that wants the overlay
        /// shown must set it afterwards, as useExistingKeystore does.
        /// </summary>
        private void useExistingKey(bool useExisting)
        {
            IsNewKey = !useExisting;
            KeyAreaOverlayLabel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The keystore mode drives the key mode. A new keystore forces a new key with no overlay.
        /// An existing keystore selects existing-key mode and shows the overlay until
        /// LoadKeys_Executed hides it again through useExistingKey(true).
        /// </summary>
        private void useExistingKeystore(bool useExisting)
        {
            IsNewKeystore = !useExisting;
            useExistingKey(useExisting);
            if (useExisting)
            {
                // This must come after useExistingKey, which collapses the overlay; in the reverse
                // order the label would stay hidden.
                KeyAreaOverlayLabel.Visibility = Visibility.Visible;
            }
        }

        private void SelectKeystoreButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Title = "Select keystore",
                Filter = "Keystore|*.keystore"
            };

            // No keystore path is stored yet on first use; the dialog then opens in the profile.
            var fi = string.IsNullOrEmpty(KeystorePath) ? null : new FileInfo(KeystorePath);
            if (fi != null && fi.Directory.Exists)
            {
                dialog.InitialDirectory = fi.Directory.FullName;
            }
            else
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            var result = dialog.ShowDialog();

            if (result == true)
            {
                KeystorePath = dialog.FileName;

                // Picking a file only switches to existing mode. Its keys are not listed until the
                // load command runs.
                useExistingKeystore(true);
            }
        }

        /// <summary>
        /// A save dialog lets the user type a new name or pick a file that is already there.
        /// </summary>
        private void NewKeystoreButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                Title = "Create keystore",
                Filter = "Keystore|*.keystore"
            };

            // No keystore path is stored yet on first use; the dialog then opens in the profile.
            var fi = string.IsNullOrEmpty(KeystorePath) ? null : new FileInfo(KeystorePath);
            if (fi != null && fi.Directory.Exists)
            {
                dialog.InitialDirectory = fi.Directory.FullName;
            }
            else
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            var result = dialog.ShowDialog();

            if (result == true)
            {
                KeystorePath = dialog.FileName;

                // Choosing a file that exists opens it as an existing keystore instead of
                // overwriting it. A new name means a new keystore and a new key.
                if (File.Exists(KeystorePath))
                {
                    useExistingKeystore(true);
                }
                else
                {
                    useExistingKeystore(false);
                }
            }
        }

        /// <summary>
        /// Listing needs a keystore password and a keytool path without a validation error. The
        /// keystore path itself is not checked here.
        /// </summary>
        private void LoadKeys_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (!string.IsNullOrEmpty(KeystorePasswordBox.Password)) &&
                          (!Validation.GetHasError(KeytoolPathBox));
            e.Handled = true;
        }

        private void LoadKeys_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // keytool -list -v prints each entry with its alias and its signature algorithm, which
            // the regexes below pick out.
            string args = "-keystore " + QuoteString(KeystorePath) +
                        " -storepass " + QuoteString(KeystorePasswordBox.Password) +
                        " -list -v";
            var psi = CreateToolProcessStartInfo(KeytoolPath, args);

            Process process = Process.Start(psi);

            // ReadToEnd blocks the UI thread until keytool closes its output.
            var output = process.StandardOutput.ReadToEnd();

            // Only this phrase is recognized as a failure. Other failures end in the "Unknown
            // error" message below when no alias is found.
            if (output.Contains("password was incorrect"))
            {
                MessageBox.Show("Incorrect password.", "Keystore error");
                return;
            }

            var alias = new List<string>();
            var sigAlgNames = new List<string>();

            try
            {
                // .* stops before a newline but keeps a trailing \r, which the Trim below removes.
                // (\w*) stops at the first non-word character, so SHA256withRSA is captured whole.
                Regex rxAlias = new Regex(@"Alias name: (.*)");
                Regex rxSigAlgName = new Regex(@"Signature algorithm name: (\w*)");

                foreach (Match match in rxAlias.Matches(output))
                {
                    var group = match.Groups[1];
                    alias.Add(group.Captures[0].Value.Trim());
                }

                foreach (Match match in rxSigAlgName.Matches(output))
                {
                    var group = match.Groups[1];
                    sigAlgNames.Add(group.Captures[0].Value);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Error reading keystore data.", "Keystore error");
                return;
            }

            // Aliases and algorithms are paired by position, so the counts must match or keys
            // would get the wrong algorithm.
            if (alias.Count != sigAlgNames.Count)
            {
                MessageBox.Show("Error reading keystore data. Invalid alias/sig count.", "Keystore error");
                return;
            }

            if (alias.Count() > 0)
            {
                // The SortedDictionary orders aliases by name, so the combo lists them
                // alphabetically and the index must be looked up in the sorted keys. Example: with
                // aliases upload and release, the keys become release, upload, and a KeyName of
                // upload gets index 1.
                IDictionary<string, string> aliases = new SortedDictionary<string, string>();
                for (int i = 0; i < alias.Count; i++)
                {
                    aliases.Add(alias[i], sigAlgNames[i]);
                }

                KeyComboBox.ItemsSource = aliases;
                KeyComboBox.DisplayMemberPath = "Key";

                // Contains is case-sensitive, so a saved name that differs only in case falls back
                // to the first item.
                if (!string.IsNullOrEmpty(KeyName) && (alias.Contains(KeyName)))
                {
                    KeyComboBox.SelectedIndex = Array.IndexOf(aliases.Keys.ToArray(), KeyName);
                }
                else
                {
                    KeyComboBox.SelectedIndex = 0;
                }

                useExistingKey(true);
            }
            else
            {
                MessageBox.Show("Unknown error when reading keystore.", "Keystore error");
            }
        }

        //http://docs.oracle.com/javase/7/docs/technotes/tools/solaris/keytool.html
        //http://android.stackexchange.com/questions/42698/how-do-i-create-keystore-file-on-linux

        private void NewKey_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same conditions as LoadKeys_CanExecute.
            e.CanExecute = (!string.IsNullOrEmpty(KeystorePasswordBox.Password)) &&
                          (!Validation.GetHasError(KeytoolPathBox));
            e.Handled = true;
        }

        private void NewKey_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only switches the form to typing a new alias. The key is generated later, in
            // SignApk_Executed.
            useExistingKey(false);
        }

        private void SelectUnsignedApkButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Title = "Select unsigned APK",
                Filter = "APK|*.apk"
            };

            // The dialog starts in the folder of the current APK, or in the user profile when none
            // is set.
            var fi = string.IsNullOrEmpty(UnsignedApkPath) ? null : new FileInfo(UnsignedApkPath);
            if ((fi != null) && (fi.Directory.Exists))
            {
                dialog.InitialDirectory = fi.Directory.FullName;
            }
            else
            {
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }

            var result = dialog.ShowDialog();

            if (result == true)
            {
                UnsignedApkPath = dialog.FileName;
            }
        }

        /// <summary>
        /// Returns false when the dialog is cancelled; SignApk_Executed then stops without a
        /// message. On true, SignedApkPath holds the chosen file.
        /// </summary>
        private bool selectSignedApkPath()
        {
            var dialog = new SaveFileDialog
            {
                Title = "Save signed APK as...",
                Filter = "APK|*.apk"
            };

            if (string.IsNullOrEmpty(SignedApkPath))
            {
                var fi = string.IsNullOrEmpty(UnsignedApkPath) ? null : new FileInfo(UnsignedApkPath);
                if ((fi != null) && (fi.Directory.Exists))
                {
                    // Folders are compared case-insensitively and without trailing backslashes.
                    // For example, C:\Temp\X\ and c:\temp\x count as equal, so an APK sitting in
                    // App.TempPath sends the dialog to Documents instead.
                    var unsignedDir = fi.Directory.FullName.ToLowerInvariant().TrimEnd(new[] { '\\' });
                    if (!unsignedDir.Equals(App.TempPath.ToLowerInvariant().TrimEnd(new[] { '\\' })))
                    {
                        dialog.InitialDirectory = fi.Directory.FullName;
                    }
                    else
                    {
                        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                }
                else
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
            }
            else
            {
                // After a first run, the previous output file is preselected.
                dialog.FileName = SignedApkPath;
            }

            var result = dialog.ShowDialog();

            if (result == true)
            {
                SignedApkPath = dialog.FileName;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Signing needs valid tool paths and APK path, a keystore password and a key password. The
        /// confirmation boxes must match only when the keystore or key is new. The certificate
        /// fields and the keystore path are not checked.
        /// </summary>
        private void SignApk_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            if
            (
                (Validation.GetHasError(KeytoolPathBox)) ||
                (Validation.GetHasError(JarsignerPathBox)) ||
                (Validation.GetHasError(ZipalignPathBox)) ||

                (string.IsNullOrEmpty(KeystorePasswordBox.Password)) ||
                ((IsNewKeystore) && (!KeystorePassword2Box.Password.Equals(KeystorePasswordBox.Password))) ||

                ((string.IsNullOrEmpty(KeyPasswordBox.Password))) ||

                ((IsNewKey) && (!KeyPassword2Box.Password.Equals(KeyPasswordBox.Password))) ||

                (Validation.GetHasError(UnsignedApkTextBox))
            )
            {
                e.CanExecute = false;
            }
            e.Handled = true;
        }
        
        private void SignApk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // An analytics event with "dialog" is sent on every attempt; "success" is sent only at
            // the end of a full run.
            Analytics.Event("clickApkSigner", new AnalyticsParam<string>("dialog"));
            //http://www.oracle.com/technetwork/java/javase/documentation/unsupported-alg-sigs-3404054.html

            string digestAlg = null;

            // The visibility of KeyTextBox, not IsNewKey, decides here whether the alias is a new
            // key to generate or an existing one from the combo.
            if (KeyTextBox.Visibility == Visibility.Visible)
            {
                KeyName = KeyTextBox.Text;
                digestAlg = "SHA1withRSA";
            }
            else
            {
                try
                {
                    // With nothing selected, SelectedValue is null and unboxing it throws. The
                    // exception is swallowed and digestAlg stays null, which leads to the message
                    // below.
                    var kv = (KeyValuePair<string, string>)KeyComboBox.SelectedValue;

                    if (!string.IsNullOrEmpty(kv.Key) && (!string.IsNullOrEmpty(kv.Key)))
                    {
                        KeyName = kv.Key;
                        digestAlg = kv.Value;
                    }
                }
                catch (Exception)
                { }
            }

            if (string.IsNullOrEmpty(digestAlg))
            {
                MessageBox.Show("Unable to determine alias to use.\nPlease make sure a valid item is selected.", "Keystore error");
                return;
            }

            //http://docs.oracle.com/javase/7/docs/technotes/guides/security/StandardNames.html#Signature
            //http://docs.oracle.com/javase/7/docs/technotes/tools/windows/jarsigner.html

            //keytool equivalent
            //http://developer.android.com/tools/publishing/app-signing.html

            var regexp = new Regex(@"(\w*)with(\w*)");
            // Example: SHA256withRSA gives RSA in group 2. A name without "with" fails to match,
            // its group 2 has no captures, Captures[0] throws, and the catch reports it.
            var match = regexp.Match(digestAlg);

            if (match == null)
            {
                MessageBox.Show("Unable to determine digest used.", "Keystore error");
                return;
            }

            string digestArgKeyStore;
            string keyAlg;
            string digestArg;
            string cmdline;

            try
            {
                var group = match.Groups[1];
                group = match.Groups[2];
                keyAlg = group.Captures[0].Value;
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to determine digest used.", "Keystore error");
                return;
            }

            // Whatever algorithm was listed, jarsigner gets SHA1 as the digest and SHA1 combined
            // with the key's algorithm as the signature. For example, SHA256withECDSA leads to
            // SHA1withECDSA.
            digestArgKeyStore = "SHA1";
            digestArg = "SHA1with" + keyAlg;

            if (KeyTextBox.Visibility == Visibility.Visible)
            {
                //keytool -genkeypair -keystore game.sal/Android/Android.keystore -storepass password -alias mykey -keypass key_password -keyalg RSA -sigalg SHA1withRSA -keysize 2048 -validity 10000 -dname "CN=cert_cn, OU=cert_ou, O=cert_org, L=cert_city, S=cert_state, C=cert_country"

                var dn = string.Format
                    ("CN=\"{0}\", OU=\"{1}\", O=\"{2}\", L=\"{3}\", ST=\"{4}\", C=\"{5}\"", CertName, CertOrgUnit, CertOrg, CertCity, CertState, CertCountry);

                // Generates a 2048-bit key pair valid for 10000 days under the alias into the
                // keystore. keytool creates the keystore file when it does not exist yet.
                cmdline =
                "-genkeypair " +
                " -keystore " + QuoteString(KeystorePath) +
                " -storepass " + QuoteString(KeystorePasswordBox.Password) +
                " -alias " + QuoteString(KeyName) +
                " -keypass " + QuoteString(KeyPasswordBox.Password) +
                " -keyalg " + keyAlg +
                " -sigalg SHA1withRSA -keysize 2048 -validity 10000 -dname " + QuoteString(dn);

                var psi = CreateToolProcessStartInfo(KeytoolPath, cmdline);

                Process process = Process.Start(psi);

                var output = process.StandardOutput.ReadToEnd();

                // Any standard output counts as failure; only a silent run continues. The key is
                // already in the keystore before the output dialog opens, so cancelling that
                // dialog keeps it.
                if (!string.IsNullOrEmpty(output))
                {
                    if (output.Contains("password was incorrect"))
                    {
                        MessageBox.Show("Incorrect keystore password.", "Key creation error");
                        return;
                    }
                    else
                    {
                        MessageBox.Show(output, "Keystore creation error");
                        return;
                    }
                }
            }

            if (selectSignedApkPath())
            {
                // Example: C:\out\app.apk is signed first to C:\out\app.apk.tmp.apk, and zipalign
                // then writes the final file.
                var tempSignedApkPath = SignedApkPath + ".tmp.apk";

                //http://docs.oracle.com/javase/7/docs/technotes/tools/windows/jarsigner.html
                cmdline = "-sigalg " + digestArg + " " +
                        "-digestalg " + digestArgKeyStore + " " +
                        "-keystore " + QuoteString(KeystorePath) +
                        " -storepass " + QuoteString(KeystorePasswordBox.Password) +
                        " -keypass " + QuoteString(KeyPasswordBox.Password) +
                        " -tsa \"http://tsa.starfieldtech.com\"" +
                        " -signedjar " + QuoteString(tempSignedApkPath) + " " + QuoteString(UnsignedApkPath) + " " + QuoteString(KeyName);
                // The -tsa option asks a timestamp server to stamp the signature, so jarsigner
                // needs network access for this step.
                var psi = CreateToolProcessStartInfo(JarsignerPath, cmdline);

                Process process = Process.Start(psi);

                var output = process.StandardOutput.ReadToEnd();

                // Empty output also goes on to aligning. Output that begins with "jar signed." but
                // has more text is shown as a warning, and the run continues.
                if (!string.IsNullOrEmpty(output))
                {
                    if (output.Contains("password was incorrect"))
                    {
                        MessageBox.Show("Incorrect keystore password.", "Signing error");
                        return;
                    }
                    else if (output.Contains("not a private key"))
                    {
                        MessageBox.Show("Incorrect key password.", "Signing error");
                        return;
                    }
                    else if (output.StartsWith("jar signed."))
                    {
                        if (!output.Trim().Equals("jar signed."))
                        {
                            MessageBox.Show(output, "Signing warning");
                        }
                    }
                    else
                    {
                        MessageBox.Show(output, "Signing error");
                        return;
                    }
                }

                // -f overwrites an existing output file. 4 is the alignment in bytes; the
                // temporary signed file is the input.
                cmdline = "-f 4 " + QuoteString(tempSignedApkPath) + " " + QuoteString(SignedApkPath);
                psi = CreateToolProcessStartInfo(ZipalignPath, cmdline);
                // zipalign reports its errors on standard error.
                psi.RedirectStandardError = true;

                process = Process.Start(psi);

                // Standard output is read fully before standard error.
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();

                try
                {
                    // The temporary file is deleted whether aligning worked or not, and a failed
                    // delete is ignored.
                    File.Delete(tempSignedApkPath);
                }
                catch (Exception)
                { }

                // zipalign prints nothing on success, so any output on either stream is reported
                // as an alignment error.
                if (!string.IsNullOrEmpty(output))
                {
                    MessageBox.Show("Unknown error when aligning APK.", "Aligning error");
                }
                else
                {
                    MessageBox.Show("APK signed.", "DrataZo");
                }

                // The settings are saved, the window is closed and the "success" event is sent
                // after either alignment message, including the error one.
                Android.Default.KeytoolPath = KeytoolPath;
                Android.Default.KeystorePath = KeystorePath;
                Android.Default.KeyName = KeyName;
                Android.Default.Save();
                Close();
                Analytics.Event("clickApkSigner", new AnalyticsParam<string>("success"));
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Tool paths chosen in this session are already stored by their setters. The keystore
            // path and key name are saved only by a finished signing run.
            Close();
        }

        /// <summary>
        /// Always null: errors are reported only per property, through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
    }
}
