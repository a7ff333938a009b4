using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Launcher
{
    /// <summary>
    /// Obtains Microsoft installer package settings from the registry and uninstalls the package
    /// </summary>
    class InstalledProduct
	{
		public enum InstallState
		{
			NotInstalled,		// Not Installed
			InstalledCurrentUser,	// Installed for User
			InstalledEveryone,		// Installed for Everyone
		};

		private string _uninstallCommand = "";
		private string _displayName = "";
		private string _displayVersion = "";
		private bool _windowsInstaller;
		private InstallState _installState;
		private string _productID;

		/// <summary>
		/// Reads an opened registry key to get the necessary attributes for
		/// the product
		/// </summary>
		/// <param name="key">opened, active Registry</param>
		private void ReadSubKey(RegistryKey key)
		{
            if (key != null)
			{
				_uninstallCommand = key.GetValue("UninstallString") as string;
				_displayName = key.GetValue("DisplayName") as string;
				_displayVersion = key.GetValue("DisplayVersion") as string;
				// The value is read as dynamic so a DWORD compares as int; a missing value yields
				// null and compares false.
				_windowsInstaller = ((dynamic) key.GetValue("WindowsInstaller")) == 1;
			}
			else
			{
				_uninstallCommand = "";
				_displayName = "";
				_displayVersion = "";
				_windowsInstaller = false;
			}
		}

		/// <summary>
		/// Checks if product is installed and updates displayName, displayVersion and
		/// uninstallString and windowsInstaller properties
		/// </summary>
		public void Update()
		{
			// The product ID is appended as the last key segment, so a null or empty ID opens the
			// Uninstall key itself.
			string productRegKeyName =
				@"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + _productID;

			// Determine if product is installed for current user
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(productRegKeyName))
			{
                // The per-user hive is checked first, so a product present in both hives reports
                // InstalledCurrentUser.
                if (key != null)
				{
					_installState = InstallState.InstalledCurrentUser;
					ReadSubKey(key);
					return;
				}
			}
			
            // Determine if product is installed for everyone
			using (RegistryKey key =
				Registry.LocalMachine.OpenSubKey(productRegKeyName))
			{
                if (key != null)
				{
					_installState = InstallState.InstalledEveryone;
					ReadSubKey(key);
					return;
				}
			}

			// Not installed
			_installState = InstallState.NotInstalled;
			// Passing null resets the name, version and uninstall fields to empty strings.
			ReadSubKey(null);
		}

        public InstallState State => _installState;

        public bool IsInstalled => (_installState != InstallState.NotInstalled);

        /// <summary>
		/// Product ID
		/// </summary>
		public string ProductID
		{
			set
			{
				_productID = value;
				// Setting the ID re-reads the registry at once, so the state always matches the
				// current ID.
				this.Update();
			}
			get
			{
				return _productID;
			}
		}		

		public InstalledProduct(string productID)
		{
			this.ProductID = productID;
		}

		/// <summary>
		/// Uninstall product
		/// </summary>
		/// <returns>true if successful, false otherwise</returns>
		public async Task<bool> Uninstall() 
		{
			// With no registry entry there is no uninstall command to run, so this returns false
			// without starting a process.
			if (_installState == InstallState.NotInstalled)
				return false;
			
			ProcessStartInfo uninstall = new ProcessStartInfo();

			uninstall.Verb = "open";
			uninstall.UseShellExecute = true;
			uninstall.CreateNoWindow = true;
			uninstall.WindowStyle = ProcessWindowStyle.Hidden;
			uninstall.FileName = @"cmd.exe";
			
			if (_windowsInstaller)
			{
				uninstall.Arguments = @"/C msiexec.exe /quiet /X" + _productID;
				await Task.Run(() =>
				{
					Process process = Process.Start(uninstall);
					process.WaitForExit();
					// A nonzero exit from the quiet run is retried once with a progress-only UI;
					// the retry's exit code is not checked.
					if (process.ExitCode != 0)
					{
						uninstall.Arguments = @"/C msiexec.exe /passive /X" + _productID;

						Process proc = Process.Start(uninstall);
						proc.WaitForExit();
			}
				}).ConfigureAwait(false);
			}
			else
			{
				// The stored command is run through cmd so quoted paths and arguments in it are
				// parsed as the shell would.
				uninstall.Arguments = @"/C " + _uninstallCommand;

				await Task.Run(() =>
				{

				Process process = Process.Start(uninstall);
				process.WaitForExit();

				}).ConfigureAwait(false);
			}

			// Success is judged by re-reading the registry rather than by exit codes.
			Update();

			return (_installState == InstallState.NotInstalled);
		}

		public string DisplayName => _displayName;

        public string DisplayVersion => _displayVersion;
    }
}
