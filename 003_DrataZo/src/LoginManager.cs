/*
 * Manages sign-in and licensing through one static state machine. CurrentState decides which of
 * the login, welcome, trial-expired and subscription-expired windows is shown, and it raises
 * change events on the UI thread. Start restores the cached identity from the registry and checks
 * any cached signed license offline. It then runs a loop that, every 300 seconds, either sends a
 * heartbeat or retries the login, depending on the state. Login and the heartbeat both POST JSON
 * through AuthTask and turn the HTTP status (200, 402, 403 or other) into a state. A 200 reply's
 * license must pass ValidateLicense against the embedded certificate before ApplyLicenseToUser
 * copies it into the shared User and the registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DrataZo.Properties;
using DrataZo.Xaml;
using JsonObject = System.Collections.Generic.Dictionary<string, object>;

namespace DrataZo {
    // Handles User Authentication and Licensing
    internal static class LoginManager {
        /// <summary>
        /// Backing delegate for IsUIAvailableChanged, changed only through the lock-free add/remove
        /// accessors below.
        /// </summary>
        static EventHandler _IsUIAvailableChanged;
        static EventHandler _CurrentStateChanged;

        static LoginWindow _loginWindow;
        static Welcome _welcomeWindow;
        static SubscriptionExpiredWindow _subscriptionExpiredWindow;
        static FreeTrialExpiredWindow _trialExpiredWindow;

        /// <summary>
        /// Credentials kept in memory so the heartbeat loop can call Login again when the session
        /// or license has lapsed. Start seeds them from the registry, every Login call overwrites
        /// them, and Logout clears them.
        /// </summary>
        static string _cachedEmail;
        static string _cachedPassword;

        /// <summary>
        /// The sender is always null because the class is static.
        /// </summary>
        private static void RaiseEvent(EventHandler handler) {
            handler?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Compare-and-swap loop. It reads the current delegate, builds the combined one, and
        /// publishes it only if the field still holds what was read. If another thread changed the
        /// field meanwhile, CompareExchange returns that newer value and the loop retries from it,
        /// so concurrent subscriptions never drop a handler.
        /// </summary>
        public static event EventHandler IsUIAvailableChanged {
            add {
                var subscribers = _IsUIAvailableChanged;
                EventHandler newSubscribers;
                do {
                    newSubscribers = subscribers;
                    var value2 = (EventHandler) Delegate.Combine(newSubscribers, value);
                    subscribers = System.Threading.Interlocked.CompareExchange(ref _IsUIAvailableChanged, value2, newSubscribers);
                } while (subscribers != newSubscribers);
            }
            remove {
                var subscribers = _IsUIAvailableChanged;
                EventHandler newSubscribers;
                do {
                    newSubscribers = subscribers;
                    var value2 = (EventHandler) Delegate.Remove(newSubscribers, value);
                    subscribers = System.Threading.Interlocked.CompareExchange(ref _IsUIAvailableChanged, value2, newSubscribers);
                } while (subscribers != newSubscribers);
            }
        }

        /// <summary>
        /// The UI is usable in every state except Busy, which Login enters while it waits on the
        /// server.
        /// </summary>
        public static bool IsUIAvailable => _state != State.Busy;

        /// <summary>
        /// Same compare-and-swap pattern as IsUIAvailableChanged.
        /// </summary>
        public static event EventHandler CurrentStateChanged {
            add {
                var subscribers = _CurrentStateChanged;
                EventHandler newSubscribers;
                do {
                    newSubscribers = subscribers;
                    var value2 = (EventHandler) Delegate.Combine(newSubscribers, value);
                    subscribers = System.Threading.Interlocked.CompareExchange(ref _CurrentStateChanged, value2, newSubscribers);
                } while (subscribers != newSubscribers);
            }
            remove {
                var subscribers = _CurrentStateChanged;
                EventHandler newSubscribers;
                do {
                    newSubscribers = subscribers;
                    var value2 = (EventHandler) Delegate.Remove(newSubscribers, value);
                    subscribers = System.Threading.Interlocked.CompareExchange(ref _CurrentStateChanged, value2, newSubscribers);
                } while (subscribers != newSubscribers);
            }
        }

        /// <summary>
        /// The setter stores the new state at once on the calling thread. It then queues the window
        /// changes and events to the UI thread without waiting, so readers can see the new state
        /// before the windows catch up.
        /// </summary>
        public static State CurrentState {
            get { return _state; }
            private set {
                // Repeated values are ignored entirely. For example, each heartbeat sets LoggedIn
                // again, and this return stops the welcome window from reappearing every 300
                // seconds.
                if (value == _state) {
                    return;
                }

                _state = value;

                // Stays null for LoggedIn, Initializing and SessionExpired. Those states only
                // remove the previous loading text and show none of their own.
                string loadingText = null;
                // The lambda switches on the captured value, not on _state. Each queued run
                // therefore handles the state it was queued for, even if later sets happen before
                // it runs.
                UIThread.Execute(() => {
                    switch (value) {
                        case State.LoggedIn:
                            // _userIsExpired records whether the last settled state was an expiry
                            // state; the Busy case reads it to choose its loading text.
                            _userIsExpired = false;
                            ShowWelcomeWindow();
                            break;
                        case State.LoggedOut:
                            Analytics.Event("logout", new { user_id = _user.UserId, username = _user.UserName, online = "false" });
                            _userIsExpired = false;
                            loadingText = "Please login to continue.";
                            ShowLoginWindow();
                            break;
                        case State.SubscriptionExpired:
                            _userIsExpired = true;
                            loadingText = "Please resubscribe to continue.";
                            ShowSubscriptionExpiredWindow();
                            break;
                        case State.TrialExpired:
                            _userIsExpired = true;
                            loadingText = "Please subscribe to continue.";
                            ShowTrialExpiredWindow();
                            break;
                        case State.Busy:
                            // A logged-in, unexpired user sees no loading text while Busy. A
                            // logged-out user, or an expired one being retried by the heartbeat
                            // loop, sees "Talking to server."
                            if (!_user.IsLoggedIn || _userIsExpired) {
                                loadingText = "Talking to server.";
                            }

                            HideWindows();
                            break;
                        default:
                            // do nothing for Initializing and SessionExpired states
                            break;
                    }

                    // A handle of 0 means nothing is shown. The old text is removed before any new
                    // one is shown, so at most one loading message is tracked at a time.
                    if (_waitingForLoginTextHandle != 0) {
                        MainWindow.Instance.HideLoadingText(_waitingForLoginTextHandle);
                        _waitingForLoginTextHandle = 0;
                    }

                    if (loadingText != null) {
                        _waitingForLoginTextHandle = MainWindow.Instance.ShowLoadingText(loadingText);
                    }

                    // Both events fire after the windows are updated. IsUIAvailableChanged fires
                    // on every state change, even when availability itself did not change.
                    RaiseEvent(_CurrentStateChanged);
                    RaiseEvent(_IsUIAvailableChanged);
                }).Forget();
            }
        }

        /// <summary>
        /// Maps the status text of a 402 reply. "expired" and "trial-expired" choose the matching
        /// expired state. Any other text, including empty, becomes SessionExpired, which makes the
        /// heartbeat loop retry the login about one second later.
        /// </summary>
        private static void CurrentStateFromPaymentRequired(string reason) {
            switch (reason) {
                case "expired":
                    CurrentState = State.SubscriptionExpired;
                    break;
                case "trial-expired":
                    CurrentState = State.TrialExpired;
                    break;
                default:
                    CurrentState = State.SessionExpired;
                    break;
            }
        }

        /// <summary>
        /// Plain field-like event, raised only from the ErrorMessage setter.
        /// </summary>
        public static event EventHandler ErrorMessageChanged;

        public static string ErrorMessage {
            get { return _errorMessage; }
            // Unlike CurrentState, this setter has no equality check. Every assignment, including
            // Login's reset to "", raises ErrorMessageChanged on the UI thread.
            private set {
                _errorMessage = value;
                UIThread.Execute(() => { ErrorMessageChanged?.Invoke(null, EventArgs.Empty); }).Forget();
            }
        }

        // Main Window Management
        private static bool IsWindowVisible(Window window) {
            // A null window is one that has not been created yet.
            return window != null && window.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Windows are hidden rather than closed, so the Show methods can reuse the same instances.
        /// </summary>
        private static void HideWindow(Window window) {
            if (window != null) {
                window.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Hides the three dialog windows; the welcome window is not among them.
        /// </summary>
        private static void HideWindows() {
            HideWindow(_loginWindow);
            HideWindow(_trialExpiredWindow);
            HideWindow(_subscriptionExpiredWindow);
        }

        /// <summary>
        /// The other dialogs are hidden before the registry flag is checked, so they go away even
        /// when the welcome screen is turned off.
        /// </summary>
        private static void ShowWelcomeWindow() {
            HideWindows();

            if (RegistryPersister.DontShowWelcomeScreen) {
                return;
            }

            // Created on first use with the main window as owner, then reused on later calls.
            if (_welcomeWindow == null) {
                _welcomeWindow = new Welcome();
                _welcomeWindow.Owner = MainWindow.Instance;
            }

            _welcomeWindow.Show();
        }

        /// <summary>
        /// Each Show method creates its window on first use, shows it, then hides the other two
        /// dialogs. As a result, only one of the login, trial-expired and subscription-expired
        /// windows is visible at a time.
        /// </summary>
        private static void ShowLoginWindow() {
            if (_loginWindow == null) {
                _loginWindow = new LoginWindow();
                _loginWindow.Owner = MainWindow.Instance;
            }

            _loginWindow.Show();
            HideWindow(_trialExpiredWindow);
            HideWindow(_subscriptionExpiredWindow);
        }

        private static void ShowSubscriptionExpiredWindow() {
            if (_subscriptionExpiredWindow == null) {
                _subscriptionExpiredWindow = new SubscriptionExpiredWindow();
                _subscriptionExpiredWindow.Owner = MainWindow.Instance;
            }

            _subscriptionExpiredWindow.Show();
            HideWindow(_loginWindow);
            HideWindow(_trialExpiredWindow);
        }

        private static void ShowTrialExpiredWindow() {
            if (_trialExpiredWindow == null) {
                _trialExpiredWindow = new FreeTrialExpiredWindow();
                _trialExpiredWindow.Owner = MainWindow.Instance;
            }

            _trialExpiredWindow.Show();
            HideWindow(_loginWindow);
            HideWindow(_subscriptionExpiredWindow);
        }

        // Login States
        public enum State {
            /// <summary>
            /// Start acts only in this state, and nothing in this class sets it again.
            /// </summary>
            Initializing,
            LoggedOut,
            LoggedIn,
            TrialExpired,
            SubscriptionExpired,
            /// <summary>
            /// Shows no window. The heartbeat loop treats it like the expired states and retries
            /// the login.
            /// </summary>
            SessionExpired,
            /// <summary>
            /// Hides every dialog and makes IsUIAvailable false.
            /// </summary>
            Busy
        }

        public static void Start() {
            // Guard against a second start; once any state has been set, the call does nothing.
            if (_state != State.Initializing) {
                return;
            }

            // Initialization
            var name = RegistryPersister.UserName;
            // A stored name and id, both non-empty, mark the user as logged in but offline before
            // any network call is made.
            var id = RegistryPersister.UserId;
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(id)) {
                _user.UserName = name;
                _user.UserId = id;
                _user.IsLoggedIn = true;
                _user.IsOnline = false;
            }

            // Do an intial check & heartbeat in a background thread
            Task.Run(async () => {
                // First background task: a one-time startup check.
                _cachedEmail = RegistryPersister.UserEmail;
                _cachedPassword = RegistryPersister.UserPassword;

                // A cached license that validates is accepted without the network, and the
                // heartbeat then confirms it online. If no cached license validates, a full Login
                // runs with the stored credentials. Without a remembered password, that Login goes
                // straight to LoggedOut.
                var licenseIsValid = await TestCachedLicense().ConfigureAwait(false);
                if (licenseIsValid) {
                    await DoHeartbeat().ConfigureAwait(false);

                    // Server unreachable: the cached license holds, and the heartbeat checks again
                    if (CurrentState == State.Initializing) {
                        // A 402 or 403 from the heartbeat has already moved the state away from
                        // Initializing, and this check leaves that result in place.
                        CurrentState = State.LoggedIn;
                    }
                } else {
                    await Login(_cachedEmail, _cachedPassword).ConfigureAwait(false);
                }
            });

            // Poll for Other Stuff in Another Background Thread
            Task.Run(async () => {
                // Counter shared by the loop and the two handlers below. The loop adds one per
                // second and sends a heartbeat at 300.
                var secondsSinceHeartbeat = 0;

                // Force an early heartbeat on activation if we're half expired already
                Application.Current.Activated += (sender, e) => {
                    // Setting 300 makes the next tick reach 301 and trigger. A trial user set to
                    // 295 ticks through 296 to 300, so the check runs about five seconds after
                    // activation.
                    if (_state == State.SubscriptionExpired || _state == State.TrialExpired) {
                        // They've been expired for awhile, give them a full-speed heartbeat
                        secondsSinceHeartbeat = 300;
                        Console.WriteLine("App activated with {0} account.  Heartbeat pronto!", _state);
                    } else if (_user.IsTrial) {
                        // Trial users can thank us later.
                        secondsSinceHeartbeat = 295;
                    }
                };

                // Force a heartbeat when the session has expired.
                CurrentStateChanged += (sender, e) => {
                    // Jumping to 300 triggers the next tick, so the login retry for a lapsed
                    // session starts within about one second.
                    if (CurrentState == State.SessionExpired) {
                        // Kill session and see if we get a new one to kill
                        secondsSinceHeartbeat = 300;
                    }
                };

                // Update internal state and check heartbeats
                while (true) {
                    // One loop pass per second; the wait is the only pacing.
                    await Task.Delay(1000).ConfigureAwait(false);

                    // Track seconds since last check
                    secondsSinceHeartbeat++;

                    // Update settings if it's time to.
                    var doHeartbeat = secondsSinceHeartbeat >= 300;
                    // The counter resets before the awaited work. The next check therefore comes
                    // 300 ticks after this one finishes, not 300 seconds after it started.
                    if (doHeartbeat) {
                        secondsSinceHeartbeat = 0;
                    }

                    if (!doHeartbeat) {
                        continue;
                    }

                    // The loop has no exit and keeps polling for as long as the process runs.
                    switch (CurrentState) {
                        case State.TrialExpired:
                        case State.SubscriptionExpired:
                        // Kick the server periodically in case they upgraded
                        // They should never be logged in in these
                        // cases, so we need to push a "Login" attempt
                        // so we can get a new license.  The important
                        // thing here is that we're not doing this
                        // so we can get a new sessionToken, but rather
                        // so we can get back asynchronously if their
                        // license becomes valid while the app is running.

                        case State.SessionExpired:
                            // Login switches the state to Busy, so the expired window hides and
                            // "Talking to server." shows until the reply arrives.
                            await Login(_cachedEmail, _cachedPassword).ConfigureAwait(false);
                            break;
                        // Initializing, LoggedOut and Busy fall to the default case, so a
                        // logged-out user is never polled.
                        case State.LoggedIn:
                            await DoHeartbeat().ConfigureAwait(false);
                            break;
                        default:
                            // Ignore everything else
                            break;
                    }
                }
            });
        }

        // Asynchronously talk to login servers

        private class LoginServerResponse {
            /// <summary>
            /// Holds the parsed JSON body, or null when there is no body or it was not parsed.
            /// </summary>
            public JsonObject jsonData;
            public string errorMessage;

            /// <summary>
            /// Returns the server's message, or "Unknown error." when the JSON had none.
            /// </summary>
            public override string ToString() {
                return responseMessage;
            }

            public string responseMessage = "";
            public string statusMessage = "";
            /// <summary>
            /// Defaults to 500, so any path that ends before a reply is recorded reads as a
            /// failure.
            /// </summary>
            public HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
        }

        /// <summary>
        /// Serializes the request to JSON and POSTs it to GSAuthAPIDomain/url. Every failure
        /// becomes a response value instead of an exception. A normal return gives OK, an HTTP
        /// error keeps the server's code and JSON body, and other network failures or exceptions
        /// give 500.
        /// </summary>
        private static async Task<LoginServerResponse> AuthTask(string url, object requestObj) {
            var response = new LoginServerResponse();

            try {
                var request = SimpleJson.SerializeObject(requestObj);
                var requestBuffer = Encoding.UTF8.GetBytes(request);

                // Create some async web request
                var client = new WebClient();
                // Uses the system default proxy, if any, with the current Windows user's
                // credentials.
                var dp = WebRequest.DefaultWebProxy;
                if (dp != null) {
                    dp.Credentials = CredentialCache.DefaultCredentials;
                    client.Proxy = dp;
                }

                client.Headers.Set("content-type", "application/json");
                client.Headers.Set("user-agent", Analytics.UserAgent);

                var uri = $"{Settings.Default.GSAuthAPIDomain}/{url}";

                try {
                    // Send the POST and await the response
                    var responseBuffer = await client.UploadDataTaskAsync(uri, requestBuffer).ConfigureAwait(false);
                    // WebClient throws WebException on a non-success status, so reaching this line
                    // means success, and the code is recorded as OK.
                    response.statusCode = HttpStatusCode.OK;

                    // Parse the JSON Data
                    var responseString = Encoding.UTF8.GetString(responseBuffer);
                    response.jsonData = SimpleJson.DeserializeObject<JsonObject>(responseString);
                } catch (WebException we) {
                    // Network or HTTP Errors end here if they didn't fail earlier
                    // The API will also return errors as HTTP errors.
                    var errorResponse = we.Response as HttpWebResponse;
                    if (errorResponse != null) {
                        response.statusCode = errorResponse.StatusCode;
                        response.statusMessage = errorResponse.StatusDescription;

                        // Try to parse the JSON in the response
                        var stream = errorResponse.GetResponseStream();
                        if (stream != null) {
                            string errorString;
                            using (var reader = new System.IO.StreamReader(stream, Encoding.UTF8)) {
                                errorString = reader.ReadToEnd();
                            }
                            // Error bodies are parsed as JSON as well. If this parse throws, the
                            // outer catch sets the status to 500, so the code read from the reply
                            // is lost.
                            response.jsonData = SimpleJson.DeserializeObject<JsonObject>(errorString);
                        }
                    } else {
                        response.statusCode = HttpStatusCode.InternalServerError;
                        response.statusMessage = "Not a HttpWebResponse.";
                    }
                }

                // If there's a message it's usually more useful
                var json = response.jsonData;
                if (json != null) {
                    // statusMessage takes the JSON "status" field, which Login and DoHeartbeat
                    // pass to CurrentStateFromPaymentRequired on a 402.
                    response.responseMessage = json.GetValueOr("message", "Unknown error.");
                    response.statusMessage = json.GetValueOr("status", response.statusMessage);
                }
            } catch (Exception e) {
                // Any other exception, such as a serialization error, becomes a 500 whose status
                // message is the exception text.
                response.statusCode = HttpStatusCode.InternalServerError;
                response.statusMessage = e.ToString();
            }

            return response;
        }

        /// <summary>
        /// The heartbeat request identifies the user by device, stored e-mail and current session
        /// token rather than by password.
        /// </summary>
        private static async Task<LoginServerResponse> CheckLicense() {
            // Basic license check with grouping parameters
            var requestObj = new {
                machine_login = SystemInformation.DeviceId,
                email_address = RegistryPersister.UserEmail,
                session_token = _user.LoginToken
            };

            // Returns the AuthTask result as is; DoHeartbeat interprets it.
            return await AuthTask(Settings.Default.CheckURL, requestObj).ConfigureAwait(false);
        }

        // User Login
        public static async Task Login(string email, string password) {
            // Credentials are cached before they are checked, so the heartbeat loop retries with
            // whatever was entered last, even empty values.
            _cachedEmail = email;
            _cachedPassword = password;
            // Entering Busy hides the dialogs, and the error is cleared before the server is
            // contacted.
            CurrentState = State.Busy;
            ErrorMessage = "";

            // This is just a chance for the UI to render the login screen
            // to make sure errors clear out before checking server stuff
            await Task.Delay(1).ConfigureAwait(false);

            // Empty credentials skip the server. The state goes from Busy to LoggedOut, which
            // shows the login window again.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) {
                CurrentState = State.LoggedOut;
                return;
            }

            // Form Request
            var requestObj = new {
                machine_login = SystemInformation.DeviceId,
                email_address = email,
                password = password
            };

            // Call Server
            string loginError = null;

            // Outcomes: 200 with a valid license gives LoggedIn; 402 sets an expiry state without
            // an error message; 403 shows the server's message; anything else shows a generic
            // message. For example, an unreachable server gives "Unable to login right now. Status
            // code is InternalServerError."
            var response = await AuthTask(Settings.Default.SignInURL, requestObj).ConfigureAwait(false);
            switch (response.statusCode) {
                case HttpStatusCode.OK:
                    // If a license can't be parsed, this will return false
                    if (await ApplyLicenseToUser(response.jsonData)) {
                        // ApplyLicenseToUser waited for the UI-thread update, so _user.UserName
                        // already holds the name from the license.
                        RegistryPersister.UserId = _user.UserId;
                        RegistryPersister.UserName = _user.UserName;

                        // Cache username and password if the user checks it
                        if (RegistryPersister.RememberUserPassword) {
                            RegistryPersister.UserPassword = password;
                        } else {
                            RegistryPersister.UserPassword = "";
                        }

                        // Update our internal state
                        _user.IsLoggedIn = true;
                        _user.IsOnline = true;
                        CurrentState = State.LoggedIn;
                        Analytics.Event("login", new { user_id = _user.UserId, username = _user.UserName, online = "false" });
                    } else {
                        loginError = "Couldn't apply license.  Please try again or contact support.";
                    }
                    break;
                case HttpStatusCode.PaymentRequired:
                    // Trial or User Expired License Check
                    CurrentStateFromPaymentRequired(response.statusMessage);
                    break;
                case HttpStatusCode.Forbidden:
                    loginError = response.responseMessage;
                    break;
                default:
                    loginError = $"Unable to login right now.  Status code is {response.statusCode}.";
                    break;
            }

            // Server Validation Failures are handled here
            if (loginError != null) {
                // Only the failure paths that set a message log the user out. The 402 path leaves
                // the user flags untouched.
                _user.IsLoggedIn = false;
                _user.IsOnline = false;
                ErrorMessage = loginError;
                CurrentState = State.LoggedOut;
            }
        }

        // Update some internal state; the stored password and cached license go too, so the next
        // start asks for a login. The stored name, id and e-mail stay, as in User.Logout.
        public static async Task Logout() {
            // Runs on the UI thread and is awaited. The CurrentState set inside still queues its
            // window changes separately.
            await UIThread.Execute(() => {
                _user.Logout();
                _cachedPassword = "";
                _cachedEmail = "";
                RegistryPersister.UserPassword = "";
                RegistryPersister.SetUserLicense("", "");
                CurrentState = State.LoggedOut;
            }).ConfigureAwait(false);
        }

        // Logged In State
        private static async Task DoHeartbeat() {
            // Sends the license check and settles the state from its reply.
            var response = await CheckLicense().ConfigureAwait(false);

            // OK indicates their license is fine.  No license, updated token, or anything
            // else is all a payment required status because that's the point of all this.
            if (response.statusCode == HttpStatusCode.OK) {
                // Counts a successful check as a login event, together with the running heartbeat
                // count.
                Analytics.Event("login", new {
                    user_id = _user.UserId,
                    username = _user.UserName,
                    online = _user.IsOnline ? "true" : "false",
                    heartbeat_count = _user.HeartbeatCount.ToString()
                });

                // A license that doesn't validate ends the session; the next login asks again
                if (!await ApplyLicenseToUser(response.jsonData).ConfigureAwait(false)) {
                    _user.IsOnline = false;
                    CurrentState = State.SessionExpired;
                    return;
                }

                // If we got a valid license out of the check, then we're still logged in
                _user.IsOnline = true;
                // Reaching this line means the license was applied, so the user is marked online
                // and logged in again.
                _user.IsLoggedIn = true;
                // Track this for debugging
                _user.HeartbeatCount++;
                // From Initializing, this is how Start reaches LoggedIn online. When the state is
                // already LoggedIn, the setter ignores the call.
                CurrentState = State.LoggedIn;
            } else {
                // Any reply other than 200 marks the user offline. Codes other than 402 and 403,
                // such as the 500 for an unreachable server, leave the state unchanged, so a user
                // working from a cached license keeps working.
                _user.IsOnline = false;

                switch (response.statusCode) {
                    // oh no, their license is bad!
                    case HttpStatusCode.PaymentRequired:
                        CurrentStateFromPaymentRequired(response.statusMessage);
                        break;
                    // they have no active session and should try logging in as soon as possible
                    case HttpStatusCode.Forbidden:
                        CurrentState = State.SessionExpired;
                        break;
                }
            }
        }

        /// <summary>
        /// Single source of the current state; only the CurrentState setter changes it.
        /// </summary>
        static State _state = State.Initializing;
        /// <summary>
        /// Handle returned by ShowLoadingText for the text currently shown; 0 means none.
        /// </summary>
        static uint _waitingForLoginTextHandle = 0U;
        /// <summary>
        /// Written only inside the UI-thread lambda of the CurrentState setter.
        /// </summary>
        static bool _userIsExpired = false;

        // Cached Properties
        static string _errorMessage = "";

        /// <summary>
        /// The same User.Instance that ApplyLicenseToUser updates.
        /// </summary>
        static User _user = User.Instance;

        /// <summary>
        /// PEM certificate used only for its public key, which verifies license signatures.
        /// </summary>
        const string public_cert = "-----BEGIN CERTIFICATE-----\nMIICCTCCAXICCQCAtDtlTew5jzANBgkqhkiG9w0BAQUFADBJMQswCQYDVQQGEwJV\nUzEOMAwGA1UECBMFVGV4YXMxDzANBgNVBAcTBkF1c3RpbjEZMBcGA1UEChMQR2Vu\nZGFpIEdhbWVzIEluYzAeFw0xMDA4MTExODI1NTRaFw0xMzA1MDcxODI1NTRaMEkx\nCzAJBgNVBAYTAlVTMQ4wDAYDVQQIEwVUZXhhczEPMA0GA1UEBxMGQXVzdGluMRkw\nFwYDVQQKExBHZW5kYWkgR2FtZXMgSW5jMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCB\niQKBgQDU21gXCNzDf7ILrqnMwhLg+ZNy3WzUdR1xcCeGul6vrmJN7O2gqKlzrA4g\nC9+GJdKl8QheQbno2xedIGa5g+muTIpuKJS7bZy9GOpcpl/Jm7c6CyhI94Vp4KlY\nkBmw1NXBNsCsO9dnYQjP0FO14HGJWWPdePBDQrei9giFk1/pIwIDAQABMA0GCSqG\nSIb3DQEBBQUAA4GBALVoKYjmrLQhZ5lfwBfSs+NVVEDYZUn2jOT2b+9cM4BFabwu\nMY0kCOMUONP+F1FNGpjZQdgcGqvLKp3CYcrNDQtyChWrVlD8GbJOh3cPOUP+kDaa\n9mUY8EYrIGd71cvZlGlQE8+go1LR3cAEx3yBU2VrSaClcd6rjoeVG4ttmqgu\n-----END CERTIFICATE-----\n";

        /// <summary>
        /// Builds the canonical license string and checks the base64 signature as RSA SHA-256 over
        /// its UTF-8 bytes, using the certificate's key. It returns the license re-serialized to
        /// JSON, or null if anything fails. Both exception handlers keep it from throwing.
        /// </summary>
        private static string ValidateLicense(JsonObject licenseData, string signature) {
            string validLicense = null;

            try {
                var licenseString = BuildLicenseString(licenseData);

                bool isValid = false;
                try {
                    // See if the signed string matches our public key.
                    var signatureBytes = Convert.FromBase64String(signature);
                    var licenseDataBytes = Encoding.UTF8.GetBytes(licenseString);

                    var cert = new X509Certificate2(Encoding.UTF8.GetBytes(public_cert));
                    // If the key is not an RSACryptoServiceProvider, rsa is null. VerifyData then
                    // throws, the inner catch takes it, and the license counts as invalid.
                    var rsa = cert.PublicKey.Key as System.Security.Cryptography.RSACryptoServiceProvider;
                    string oid = System.Security.Cryptography.CryptoConfig.MapNameToOID("SHA256");

                    isValid = rsa.VerifyData(licenseDataBytes, oid, signatureBytes);
                } catch (Exception) {
                    // Bad signature whiff!
                }

                // isValid is set only when VerifyData returns true; every other path leaves it
                // false.
                if (isValid) {
                    // Return the license data
                    validLicense = SimpleJson.SerializeObject(licenseData);
                }
            } catch (Exception) {
                // Error whiff!
            }

            return validLicense;
        }

        /// <summary>
        /// Writes known keys in a fixed order as "key:value", separated by newlines, and leaves out
        /// missing keys entirely. For example, {"username":"a","email_address":"b@c"} becomes
        /// "email_address:b@c\nusername:a". The signature is checked against these exact bytes, so
        /// changing the order, separators or key names makes any existing signature fail.
        /// </summary>
        private static string BuildLicenseString(JsonObject licenseData) {
            var buffer = new StringBuilder();
            object obj;

            // Build the data in a specific order
            if (licenseData.TryGetValue("email_address", out obj)) {
                buffer.Append("email_address:");
                // A null value would throw here. ValidateLicense catches that and returns null.
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("help_token", out obj)) {
                buffer.Append("\nhelp_token:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("license_type", out obj)) {
                buffer.Append("\nlicense_type:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("permissions", out obj)) {
                buffer.Append("\npermissions:");
                // Each permission goes on its own line under the header. A value that is not an
                // array adds only the header line.
                if (obj is JsonArray) {
                    var permissions = obj as JsonArray;
                    foreach (var permission in permissions) {
                        buffer.Append("\n");
                        buffer.Append(permission.ToString());
                    }
                }
            }

            if (licenseData.TryGetValue("session_token", out obj)) {
                buffer.Append("\nsession_token:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("token_expires_at", out obj)) {
                buffer.Append("\ntoken_expires_at:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("trial_days_left", out obj)) {
                buffer.Append("\ntrial_days_left:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("trial_expires_at", out obj)) {
                buffer.Append("\ntrial_expires_at:");
                buffer.Append(obj.ToString());
            }

            if (licenseData.TryGetValue("username", out obj)) {
                buffer.Append("\nusername:");
                buffer.Append(obj.ToString());
            }

            return buffer.ToString();
        }

        static Random _rng = new Random();

        /// <summary>
        /// A license is used only if the reply has a signature, a license and a web_session_token.
        /// Any missing field logs the user out and returns false. A bad signature also clears the
        /// id, license and signature. A valid one is stored on the user, its fields are applied on
        /// the UI thread, and the id and e-mail are persisted.
        /// </summary>
        private static async Task<bool> ApplyLicenseToUser(JsonObject jsonData) {
            var user = User.Instance;

            // ***DANGER** - Trusting the cloud to tell us the right things!
            // Get signed license from the server
            var userId = jsonData.GetValueOr<long>("id", 0);
            var signature = jsonData.GetValueOr<string>("signature", null);
            var licenseData = jsonData.GetValueOr<JsonObject>("license", null);
            var webSessionToken = jsonData.GetValueOr<string>("web_session_token", null);

            // Only validate the license if we got a signature,
            // license, and web session token
            if (signature != null && licenseData != null && webSessionToken != null) {
                //  Check license signature against public keys as sanity
                var validatedLicense = ValidateLicense(licenseData, signature);

                // License is good
                if (validatedLicense != null) {
                    // Store and set validated stuff
                    user.IsLicenseValid = true;
                    user.UserId = userId.ToString();
                    user.License = validatedLicense;
                    user.LicenseSignature = signature;
                    user.WebSessionToken = webSessionToken;
                    user.IsLoggedIn = true;

                    await UpdateUserFromLicense(licenseData).ConfigureAwait(false);
                } else {
                    user.UserId = "";
                    user.License = "";
                    user.LicenseSignature = "";
                    user.IsLoggedIn = false;
                    return false;
                }
            } else {
                user.IsLoggedIn = false;
                return false;
            }

            // The cached license and password are encrypted with the stored id and e-mail
            RegistryPersister.UserId = _user.UserId;
            RegistryPersister.UserEmail = _user.EmailAddress;

            // The signed license is cached only under the remember option, the same flag Login
            // uses for the password.
            if (RegistryPersister.RememberUserPassword) {
                RegistryPersister.SetUserLicense(_user.License, _user.LicenseSignature);
            }

            return true;
        }

        /// <summary>
        /// A null license returns without changes. Missing expiration fields default to the current
        /// time, and a missing license type defaults to "trial".
        /// </summary>
        private static async Task UpdateUserFromLicense(JsonObject licenseData) {
            // Must be called on the UI Thread!
            Action blk = null;

            if (licenseData == null) {
                return;
            }

            blk = () => {
                // Store and set validated stuff
                _user.IsLicenseValid = true;
                _user.UserName = licenseData.GetValueOr("username", "");
                _user.EmailAddress = licenseData.GetValueOr("email_address", "");
                _user.LoginToken = licenseData.GetValueOr("session_token", "");
                _user.LoginTokenExpiration = licenseData.GetValueOr<long>("token_expires_at", UnixTime.Now);
                _user.TrialExpiration = licenseData.GetValueOr<long>("trial_expires_at", UnixTime.Now);
                _user.LicenseType = licenseData.GetValueOr("license_type", "trial");
                _user.IsLoggedIn = true;
            };

            // Awaited, so the user fields are set before the caller continues; Login depends on
            // this when it writes the name to the registry.
            await UIThread.Execute(blk).ConfigureAwait(false);
        }

        /// <summary>
        /// Offline check of the license cached in the registry. On success, it marks the user
        /// logged in but offline and fills the fields from the license. A missing license, bad JSON
        /// or an invalid signature gives false. It never changes the state; Start decides what
        /// comes next.
        /// </summary>
        private static async Task<bool> TestCachedLicense() {
            var isValidLicense = false;

            try {
                string licenseString;
                string signature;
                if (RegistryPersister.GetUserLicense(out licenseString, out signature)) {
                    var jsonData = SimpleJson.DeserializeObject<JsonObject>(licenseString);
                    var validatedLicense = ValidateLicense(jsonData, signature);

                    if (validatedLicense != null) {
                        // The id comes from the registry because the signed license string has no
                        // id field.
                        _user.UserId = RegistryPersister.UserId;
                        _user.IsLoggedIn = true;
                        _user.IsOnline = false;

                        await UpdateUserFromLicense(jsonData).ConfigureAwait(false);

                        isValidLicense = true;
                    }
                }
            } catch (Exception) {
                // parse whiff!
            }

            return isValidLicense;
        }
    }
}
