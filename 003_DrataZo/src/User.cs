using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DrataZo
{
    /// <summary>
    /// The signed-in user: who it is, the licence the sign-in server granted and the session.
    /// LoginManager fills it; it starts signed out and unlicensed, and every change raises
    /// PropertyChanged (a LicenseType change also raises IsTrial, IsBasic and IsPro).
    /// </summary>
    public class User : INotifyPropertyChanged
    {
        private static readonly User s_instance = new User();

        private string m_userName = "";
        private string m_userId = "";
        private string m_emailAddress = "";
        private string m_license = "";
        private string m_licenseSignature = "";
        private string m_webSessionToken = "";
        private string m_loginToken = "";
        private string m_licenseType = "";
        private bool m_isLoggedIn;
        private bool m_isOnline;
        private bool m_isLicenseValid;
        private long m_loginTokenExpiration;
        private long m_trialExpiration;
        private int m_heartbeatCount;

        public static User Instance
        {
            get { return s_instance; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string UserName
        {
            get { return m_userName; }
            set { Set(ref m_userName, value); }
        }

        public string UserId
        {
            get { return m_userId; }
            set { Set(ref m_userId, value); }
        }

        public string EmailAddress
        {
            get { return m_emailAddress; }
            set { Set(ref m_emailAddress, value); }
        }

        /// <summary>
        /// The licence text the server signed, once its signature has been checked.
        /// </summary>
        public string License
        {
            get { return m_license; }
            set { Set(ref m_license, value); }
        }

        public string LicenseSignature
        {
            get { return m_licenseSignature; }
            set { Set(ref m_licenseSignature, value); }
        }

        public string WebSessionToken
        {
            get { return m_webSessionToken; }
            set { Set(ref m_webSessionToken, value); }
        }

        public string LoginToken
        {
            get { return m_loginToken; }
            set { Set(ref m_loginToken, value); }
        }

        /// <summary>
        /// "trial", "basic" or "pro" as the licence says; empty while there is none.
        /// </summary>
        public string LicenseType
        {
            get { return m_licenseType; }
            set
            {
                if (Set(ref m_licenseType, value))
                {
                    OnPropertyChanged(nameof(IsTrial));
                    OnPropertyChanged(nameof(IsBasic));
                    OnPropertyChanged(nameof(IsPro));
                }
            }
        }

        public bool IsTrial
        {
            get { return m_licenseType == "trial"; }
        }

        public bool IsBasic
        {
            get { return m_licenseType == "basic"; }
        }

        public bool IsPro
        {
            get { return m_licenseType == "pro"; }
        }

        public bool IsLoggedIn
        {
            get { return m_isLoggedIn; }
            set { Set(ref m_isLoggedIn, value); }
        }

        /// <summary>
        /// True while the sign-in server answers; false when signed in from the cached licence.
        /// </summary>
        public bool IsOnline
        {
            get { return m_isOnline; }
            set { Set(ref m_isOnline, value); }
        }

        public bool IsLicenseValid
        {
            get { return m_isLicenseValid; }
            set { Set(ref m_isLicenseValid, value); }
        }

        /// <summary>
        /// Unix time (seconds) at which the login token expires.
        /// </summary>
        public long LoginTokenExpiration
        {
            get { return m_loginTokenExpiration; }
            set { Set(ref m_loginTokenExpiration, value); }
        }

        /// <summary>
        /// Unix time (seconds) at which the trial ends.
        /// </summary>
        public long TrialExpiration
        {
            get { return m_trialExpiration; }
            set { Set(ref m_trialExpiration, value); }
        }

        /// <summary>
        /// Licence checks answered by the server in this session.
        /// </summary>
        public int HeartbeatCount
        {
            get { return m_heartbeatCount; }
            set { Set(ref m_heartbeatCount, value); }
        }

        /// <summary>
        /// Ends the session and drops the licence. Who the user was (name, id, e-mail) stays, so
        /// the logout can still be reported and the next sign-in offered for the same user.
        /// </summary>
        public void Logout()
        {
            IsLoggedIn = false;
            IsOnline = false;
            IsLicenseValid = false;
            License = "";
            LicenseSignature = "";
            WebSessionToken = "";
            LoginToken = "";
            LoginTokenExpiration = 0;
            LicenseType = "";
            TrialExpiration = 0;
            HeartbeatCount = 0;
        }

        private bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
