using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.ComponentModel;
using DrataZo.Xaml.Controls;

namespace DrataZo
{
	/// <summary>
	/// Registry helper wrapper.
	/// </summary>
	internal static class RegistryPersister
	{

		/// <summary>
		/// Number of days added to the stored timestamp in GetUserLicense. A license stored now
		/// reads back as valid for the next 7 days.
		/// </summary>
		private static readonly double LICENSE_DURATION = 7;

		/// <summary>
		/// Part of the hash input for both the key and the IV, so changing it makes every
		/// previously encoded value unreadable.
		/// </summary>
		private const string CERTIFICATE = "-----BEGIN CERTIFICATE-----\n<CERTIFICATE_PLACEHOLDER>\n-----END CERTIFICATE-----\n";


		#region Public registry properties - all string types


		public static event EventHandler AutoUpdateChanged;
		/// <summary>
		/// Check for updates on app start.
		/// </summary>
		public static bool AutoUpdate
		{
			get
			{
				// Stored as the string "0" or "1". Anything other than "0", including "", reads as
				// true. Reading a missing value writes the default.
				string value = PreferencesKey.GetValue("AutoUpdate") as string;
				if (value == null)
				{
					// Automatic default
					PreferencesKey.SetValue("AutoUpdate", "0");

					return false;
				}
				else
				{
					return (value != "0");
				}
			}

			set
			{
				var v = (value ? "1" : "0");
				PreferencesKey.SetValue("AutoUpdate", v);
				RaiseEvent(AutoUpdateChanged);
			}
		}


		public static event EventHandler UserEmailChanged;
		/// <summary>
		/// User's e-mail address.
		/// </summary>
		public static string UserEmail
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("UserEmail") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("UserEmail", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("UserEmail", value ?? "");
				RaiseEvent(UserEmailChanged);
			}
		}

		public static event EventHandler UserPasswordChanged;
		/// <summary>
		/// User's password. 
		/// Stored in an encoded form.
		/// </summary>
		public static string UserPassword
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("UserPassword") as string;
				if (value == null)
				{
					// Automatic default
					UserPassword = "";

					return "";
				}
				else
				{
					if (!string.IsNullOrEmpty(value))
					{
						value = DecodeValue(value);
					}

					return value;
				}
			}

			set
			{
				if (value == null)
				{
					value = "";
				}

				// Empty strings are stored as-is, so an empty password reads back without
				// decoding.
				if (!string.IsNullOrEmpty(value))
				{
					value = EncodeValue(value);
				}
				RegistryKey key = Preferences;
				key.SetValue("UserPassword", value ?? "");
				RaiseEvent(UserPasswordChanged);
			}
		}

		public static event EventHandler RememberUserPasswordChanged;
		/// <summary>
		/// Should the User's password be remembered by the app? 
		/// </summary>
		public static bool RememberUserPassword
		{
			get
			{
				RegistryKey key = Preferences;
				object value = key.GetValue("RememberUserPassword");
				if (value == null)
				{
					// Automatic default
					key.SetValue("RememberUserPassword", 1);

					return true;
				}
				else
				{
					// The value must be a DWORD. The setter always writes an int, and the cast
					// assumes it.
					return ((int)value != 0);
				}
			}
			set
			{
				RegistryKey key = Preferences;
				key.SetValue("RememberUserPassword", value ? 1 : 0);
				RaiseEvent(RememberUserPasswordChanged);
			}
		}

		public static event EventHandler UserNameChanged;
		/// <summary>
		/// User's name in account.
		/// </summary>
		public static string UserName
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("UserName") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("UserName", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("UserName", value ?? "");
				RaiseEvent(UserNameChanged);
			}
		}

		public static event EventHandler UserIdChanged;
		/// <summary>
		/// User's account id.
		/// </summary>
		public static string UserId
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("UserId") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("UserId", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("UserId", value ?? "");
				RaiseEvent(UserIdChanged);
			}
		}


		public static event EventHandler AndroidKeytoolPathChanged;
		public static string AndroidKeytoolPath
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("AndroidKeytoolPath") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("AndroidKeytoolPath", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("AndroidKeytoolPath", value ?? "");
				RaiseEvent(AndroidKeytoolPathChanged);
			}
		}


		public static event EventHandler AndroidJarsignerPathChanged;
		public static string AndroidJarsignerPath
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("AndroidJarsignerPath") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("AndroidJarsignerPath", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("AndroidJarsignerPath", value ?? "");
				RaiseEvent(AndroidJarsignerPathChanged);
			}
		}


		public static event EventHandler AndroidZipalignPathChanged;
		public static string AndroidZipalignPath
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("AndroidZipalignPath") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("AndroidZipalignPath", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("AndroidZipalignPath", value ?? "");
				RaiseEvent(AndroidZipalignPathChanged);
			}
		}


		public static event EventHandler DontShowWelcomeScreenChanged;
		public static bool DontShowWelcomeScreen
		{
			get
			{
				RegistryKey key = Preferences;
				object value = key.GetValue("DontShowWelcomeScreen");
				if (value == null)
				{
					// Automatic default
					key.SetValue("DontShowWelcomeScreen", 0);

					return false;
				}
				else
				{
					return ((int)value != 0);
				}
			}
			set
			{
				RegistryKey key = Preferences;
				key.SetValue("DontShowWelcomeScreen", value ? 1 : 0);
				RaiseEvent(DontShowWelcomeScreenChanged);
			}
		}


		public static event EventHandler DontShowCustomCollisionInfoChanged;
		public static bool DontShowCustomCollisionInfo
		{
			get
			{
				RegistryKey key = Preferences;
				object value = key.GetValue("DontShowCustomCollisionInfo");
				if (value == null)
				{
					// Automatic default
					key.SetValue("DontShowCustomCollisionInfo", 0);

					return false;
				}
				else
				{
					return ((int)value != 0);
				}
			}
			set
			{
				RegistryKey key = Preferences;
				key.SetValue("DontShowCustomCollisionInfo", value ? 1 : 0);
				RaiseEvent(DontShowCustomCollisionInfoChanged);
			}
		}


		public static event EventHandler CustomResolutionsChanged;

		public static List<CustomResolution> CustomResolutions
		{
			get
			{
				var resolutions = new List<CustomResolution>();
				// A parse error ends parsing, but entries added before it are still returned
				// because the list lives outside the try.
				try
				{
					RegistryKey key = Preferences;

					// Stored as a flat list of name,width,height triples. For example,
					// "HD,1280,720,SD,640,480" gives two entries. A name containing a comma shifts
					// every later field. A missing value gives an empty list.
					var s = (string)key.GetValue("CustomResolutions");
					if (!string.IsNullOrEmpty(s))
					{
						var tokens = s.Split(',');
						for (int i = 0; i < tokens.Length; i++)
						{
							// A blank name skips its whole triple: i += 2 here plus the loop's
							// i++.
							if (string.IsNullOrWhiteSpace(tokens[i]))
							{
								i += 2;
								continue;
							}

							var resolution = new CustomResolution();
							resolution.Name = tokens[i++];
							resolution.Width = int.Parse(tokens[i++]);
							resolution.Height = int.Parse(tokens[i]);

							resolutions.Add(resolution);
						}
					}
				}
				catch (Exception)
				{
				}

				return resolutions;
			}

			set
			{
				RegistryKey key = Preferences;

				var s = new System.Text.StringBuilder();

				// value must not be null. An empty list stores "", which reads back as no
				// resolutions.
				foreach (var res in value)
				{
					if (s.Length > 0)
						s.Append(',');

					s.Append(res.Name);
					s.Append(',');
					s.Append(res.Width);
					s.Append(',');
					s.Append(res.Height);
				}

				key.SetValue("CustomResolutions", s.ToString());
				RaiseEvent(CustomResolutionsChanged);
			}
		}


		public static event EventHandler AdbPathChanged;
		public static string AdbPath
		{
			get
			{
				RegistryKey key = Preferences;
				string value = key.GetValue("AdbPath") as string;
				if (value == null)
				{
					// Automatic default
					key.SetValue("AdbPath", "");

					return "";
				}
				else
				{
					return value;
				}
			}

			set
			{
				RegistryKey key = Preferences;
				key.SetValue("AdbPath", value ?? "");
				RaiseEvent(AdbPathChanged);
			}
		}


		#endregion Public registry properties



		public static RegistryKey Preferences
		{
			get { return (PreferencesKey); }
		}

		private static RegistryKey AppSettings;
		private static RegistryKey PreferencesKey;
		private static RegistryKey RecentFilesKey;

		static RegistryPersister()
		{
			// In the designer the keys stay null, so anything touching the registry throws
			// NullReferenceException there.
			if (!DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
			{
				// CreateSubKey opens the key if it exists and creates it otherwise.
				AppSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(App.SettingsRegistryPath);
				PreferencesKey = AppSettings.CreateSubKey("Preferences");
				RecentFilesKey = AppSettings.CreateSubKey("RecentFileList");
			}
		}

		private static string Key(int i)
		{
			// Value names are "00", "01", and so on. Indexes of 100 and above get three digits.
			return i.ToString("00");
		}

		public static List<string> RecentFiles(int max)
		{
			var files = new List<string>(max);

			// Reading stops at the first missing or empty slot, so entries must stay contiguous
			// from "00". RemoveFile(int) keeps them compacted.
			for (int i = 0; i < max; i++)
			{
				string filepath = (string)RecentFilesKey.GetValue(Key(i));
				if (string.IsNullOrEmpty(filepath))
					break;

				files.Add(filepath);
			}

			return files;
		}

		public static void InsertFile(string filepath, int max)
		{
			RegistryKey key = RecentFilesKey;
			// Removing first keeps each path listed at most once and closes any gap before the
			// shift.
			RemoveFile(filepath, max);

			// Move stored filepaths down one numeric key value 
			for (int v = max - 2; v >= 0; v--)
			{
				// Walking down from max-2 copies each entry before it is overwritten. The entry at
				// max-1 is overwritten and so dropped.
				string fromkey = Key(v);
				string tokey = Key(v + 1);

				object previous = key.GetValue(fromkey);
				if (previous != null)
				{
					key.SetValue(tokey, previous);
				}
			}

			// Save most recent at key 0
			key.SetValue(Key(0), filepath);
		}

		public static void RemoveFile(string filepath, int max)
		{
			// Find other values for this filepath and remove them
			int i = 0;
			while (i < max)
			{
				var previous = (string)RecentFilesKey.GetValue(Key(i));
				// The comparison ignores case, so paths differing only in case count as the same
				// file.
				if (previous != null && previous.Equals(filepath, StringComparison.CurrentCultureIgnoreCase))
				{
					// No i++ here, because compaction moved the next entry into index i.
					RemoveFile(i, max);

					// Try again at the same index, in case there are multiple items during transition
					continue;
				}
				i++;
			}
		}


		private static void RemoveFile(int index, int max)
		{
			RegistryKey key = RecentFilesKey;
			// false means no exception if the value is already absent.
			key.DeleteValue(Key(index), false);

			// Move remaining stored filepaths up one numeric key value 
			for (int v = index; v < max - 1; v++)
			{
				string tokey = Key(v);
				string fromkey = Key(v + 1);

				object next = key.GetValue(fromkey);
				// Stops at the first gap, and entries beyond it are not moved.
				if (next == null)
					break;

				key.SetValue(tokey, next);
				key.DeleteValue(fromkey);
			}
		}


		/// <summary>
		/// Get the stored user license, if it exists and is not expired.
		/// This license is app specific, not computer specific.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="signature"></param>
		/// <returns>
		/// true if a license is returned, false otherwise
		/// </returns>
		public static bool GetUserLicense(out string license, out string signature)
		{
			license = "";
			signature = "";
			RegistryKey key = Preferences;

			string value = key.GetValue("UserLicense") as string;
			if (value == null)
			{
				// Automatic default
				key.SetValue("UserLicense", "");

				return false;
			}

			bool result = false;
			// Decoding uses the current UserId and UserEmail. If either has changed since the
			// license was stored, the text will not split into three tokens and the method returns
			// false.
			value = DecodeValue(value);

			string[] tokens = value.Split(new char[] { '|' });
			// A license or signature containing '|' produces more than three tokens and reads as
			// no license.
			if (tokens.Length == 3)
			{
				try
				{
					// License is indexed by a datetime and is active for LICENSE_DURATION days
					DateTime datetime = DateTime.Parse(tokens[0]);
					// DateTime.Now + string and DateTime.Parse both use the current culture. A
					// culture change between storing and reading can make Parse throw, and the
					// catch turns that into false.
					datetime = datetime.AddDays(LICENSE_DURATION);
					// A license stored on day 1 at 10:00 is valid until day 8 at 10:00.
					if (datetime.CompareTo(DateTime.Now) > 0)
					{
						license = tokens[1];
						signature = tokens[2];

						result = true;
					}
				}
				catch (Exception)
				{
				}
			}
			return result;
		}


		/// <summary>
		/// Store the user license indexed by now's datetime.
		/// This license is app specific, not computer specific.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="signature"></param>

		public static void SetUserLicense(string license, string signature)
		{
			string value = null;

			// An empty license or signature clears the stored value to "".
			if (!string.IsNullOrEmpty(license) && !string.IsNullOrEmpty(signature))
			{
				value = DateTime.Now + "|" + license + "|" + signature;
				value = EncodeValue(value);
			}

			RegistryKey key = Preferences;
			// Unlike the properties, license changes raise no event.
			key.SetValue("UserLicense", value ?? "");
		}






		private static void RaiseEvent(EventHandler handler)
		{
			if (handler == null) return;
			// The sender is null because the class is static.
			handler(null, EventArgs.Empty);
		}



		private static string EncodeValue(string source)
		{
			// With no UserId, values are stored and read unencoded. Values stored this way stay
			// plain text, and DecodeValue will treat them as Base64 ciphertext once a UserId is
			// set.
			if (string.IsNullOrEmpty(UserId))
			{
				// We can't do anything without the user id.
				return source;
			}

			string result = "";
			try
			{
				// Compute a SHA256 hash of a string consisting of 
				// the user id + cpu id + certificate concatenated
				System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
				// The key is the 32-byte SHA-256 of UserId, SystemId and CERTIFICATE. Changing any
				// of them leaves earlier values undecodable.
				string hashing = UserId + SystemInformation.SystemId + CERTIFICATE;
				byte[] key = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hashing));

				System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged();
				// The default block size is 128 bits, so the IV takes the first 16 of the 32 bytes
				// of the e-mail hash. Changing UserEmail changes the IV.
				byte[] IV = new byte[rijndael.BlockSize / 8];

				// using a different hash of the user email as the initialization vector
				byte[] email_hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(UserEmail + CERTIFICATE));
				System.Buffer.BlockCopy(email_hash, 0, IV, 0, System.Math.Min(IV.Length, email_hash.Length));
				email_hash = null;

				// Create the encryptor
				System.Security.Cryptography.ICryptoTransform encrypt = rijndael.CreateEncryptor(key, IV);

				// Create the crypto stream which is comprised of a memory stream, encryptor, and a write-mode stream
				System.IO.MemoryStream ciphertext = new System.IO.MemoryStream();
				System.Security.Cryptography.CryptoStream cryptStream = new System.Security.Cryptography.CryptoStream(ciphertext, encrypt, System.Security.Cryptography.CryptoStreamMode.Write);

				// Write the data into the stream - this will encrypt the source
				using (System.IO.StreamWriter sw = new System.IO.StreamWriter(cryptStream))
				{
					// Disposing the writer closes the crypto stream, which flushes the final
					// padded block. ToArray must come after this, and MemoryStream.ToArray still
					// works on a closed stream.
					sw.Write(source);
				}

				// Read the memory stream data which contains the encrypted source
				byte[] encrypted = ciphertext.ToArray();
				result = Convert.ToBase64String(encrypted);
			}
			catch (Exception)
			{

			}

			// Any failure returns an empty string, which callers then store in place of the value.
			return result;
		}

        private static string DecodeValue(string source)
        {
            if (string.IsNullOrEmpty(UserId))
            {
                // We can't do anything without the user id.
                return source;
            }

            string result = "";
            try
            {
                // convert to a byte array
                byte[] encrypted = Convert.FromBase64String(source);

                // Compute a SHA256 hash of a string consisting of 
                // the user id + cpu id + certificate concatenated
                System.Security.Cryptography.SHA256 sha256 = new System.Security.Cryptography.SHA256Managed();
                // This must match EncodeValue input for input, or decryption yields nothing
                // usable.
                string hashing = UserId + SystemInformation.SystemId + CERTIFICATE;
                byte[] key = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hashing));

                // Create the rijndael object
                System.Security.Cryptography.Rijndael rijndael = new System.Security.Cryptography.RijndaelManaged();
                byte[] IV = new byte[rijndael.BlockSize / 8];

                // using a different hash of the user email as the initialization vector
                byte[] email_hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(UserEmail + CERTIFICATE));
                System.Buffer.BlockCopy(email_hash, 0, IV, 0, System.Math.Min(IV.Length, email_hash.Length));
                email_hash = null;

                // Create the decryptor
                System.Security.Cryptography.ICryptoTransform decrypt = rijndael.CreateDecryptor(key, IV);

                // Create the crypto stream which is comprised of a memory stream, decryptor, and a read-mode stream
                System.IO.MemoryStream plaintext = new System.IO.MemoryStream(encrypted);
                System.Security.Cryptography.CryptoStream cryptStream = new System.Security.Cryptography.CryptoStream(plaintext, decrypt, System.Security.Cryptography.CryptoStreamMode.Read);

                // Read the data from the stream - this will decrypt it
                System.IO.StreamReader sr = new System.IO.StreamReader(cryptStream);
                result = sr.ReadToEnd();
            }
            catch (Exception)
            {

            }

            // Any failure, such as bad Base64 or a padding error, returns an empty string.
            return result;
        }




		public static void ClearUserData()
		{
			UserEmail = "";
			UserPassword = "";
			UserId = "";
			UserName = "";
			// Each property setter above raises its own Changed event. SetUserLicense raises none.
			SetUserLicense("", "");
		}
	}
}
