/*
 * Connects the editor to a viewer app on an Android device through adb and a local TCP socket. The
 * constructor starts the native adb listener and prepares two background workers. StartSearching
 * runs a loop that polls the device list while no viewer is connected. ConnectToViewer sets up
 * port forwarding, opens the socket, starts the reader loop and sends a version handshake. The
 * reader loop publishes each incoming line on ViewerMessages. A null m_socket or m_viewerStream
 * means disconnected. Close stops both the polling loop and the native listener.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using DrataZo.GameObjects;

namespace DrataZo.IO {
    internal class AdbConnector : IRemoteConnector, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged {
        #region Public Events

        protected void OnPropertyChanged(string name) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        protected void OnPropertyChanging(string name) {
            if (PropertyChanging != null) {
                PropertyChanging(this, new PropertyChangingEventArgs(name));
            }
        }

        #endregion

        #region Private Members

        #region Static Members

        /// <summary>
        /// Each constructor call overwrites this, so Instance returns the most recently created
        /// connector.
        /// </summary>
        private static AdbConnector m_instance;

        #endregion

        #region Members

        /// <summary>
        /// OnNext is called from the reader worker's thread, so subscribers run on that thread.
        /// </summary>
        private readonly ISubject<string> m_viewerMessages = new Subject<string>();

        private BackgroundWorker m_adbUpdateThread;

        /// <summary>
        /// Set only once the socket has connected; SendProjectToViewer does nothing while it is
        /// null or empty.
        /// </summary>
        private string m_connectedDevice;
        /// <summary>
        /// Set by Close; the polling loop ends after its current sleep.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Starts empty, so DeviceCount is 0 before the first poll; each update replaces the whole
        /// array.
        /// </summary>
        private string[] m_devices;

        private string m_projectZipFile;

        private BackgroundWorker m_viewerStreamThread;

        private NetworkStream m_viewerStream;

        private Socket m_socket;

        #endregion

        #endregion

        #region Public Access Methodes

        public AdbConnector()
        {
            GSEngine.GS_StartADBListener(RegistryPersister.AdbPath);

            m_adbUpdateThread = new BackgroundWorker();
            m_adbUpdateThread.WorkerReportsProgress = false;
            m_adbUpdateThread.WorkerSupportsCancellation = false;
            m_adbUpdateThread.DoWork += AdbUpdateThreadDoWork;

            m_viewerStreamThread = new BackgroundWorker();
            m_viewerStreamThread.WorkerReportsProgress = false;
            m_viewerStreamThread.WorkerSupportsCancellation = false;
            m_viewerStreamThread.DoWork += ViewerStreamThreadDoWork;

            m_devices = new string[0];
            m_instance = this;
        }

        ~AdbConnector() {
            Close();
        }

        public static AdbConnector Instance {
            get { return m_instance; }
        }

        public int DeviceCount {
            get { return m_devices.Length; }
        }

        public string[] Devices {
            get { return m_devices; }
        }

        public bool Connected {
            get { return (m_socket != null); }
        }

        public ISubject<string> ViewerMessages {
            get { return m_viewerMessages; }
        }

        public string ProjectZipFile
        {
            get { return m_projectZipFile; }
        }

        public static void Shutdown() {
            if (Instance != null) {
                Instance.Close();
            }
        }

        /// <summary>
        /// Disconnects first so "bye" can still be sent, then ends the polling loop and waits for
        /// it. The loop checks m_disposed only after sleeping, so this call can block for up to
        /// about 6 s. The native listener is stopped last. If the worker never ran, IsBusy is false
        /// and the wait ends at once.
        /// </summary>
        public void Close() {
            DisconnectFromViewer();

            m_disposed = true;

            while (m_adbUpdateThread.IsBusy) {
                Thread.Sleep(5);
            }

            GSEngine.GS_StopADBListener();
        }

        /// <summary>
        /// Drops any current viewer connection. A call made while the polling loop is already
        /// running starts nothing new.
        /// </summary>
        public void StartSearching() {
            DisconnectFromViewer();

            if (!m_adbUpdateThread.IsBusy) {
                m_adbUpdateThread.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Returns true only after the socket has connected and the handshake has been written. A
        /// failed forwarding request, a failed connect or any exception leaves the connector
        /// disconnected and returns false.
        /// </summary>
        public bool ConnectToViewer(string deviceId) {
            DisconnectFromViewer();

            if (!GSEngine.GS_StartADBForwarding(deviceId)) {
                return false;
            }

            try {
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_socket.Connect("127.0.0.1", 52140);
                if (m_socket.Connected) {
                    m_connectedDevice = deviceId;
                    // The stream owns the socket, so closing the stream also closes the socket.
                    m_viewerStream = new NetworkStream(m_socket, FileAccess.ReadWrite, true);
                    // A BackgroundWorker cannot be started while it is busy. The earlier reader
                    // loop exits once its own stream has been closed.
                    while (m_viewerStreamThread.IsBusy) {
                        Thread.Sleep(5);
                    }
                    m_viewerStreamThread.RunWorkerAsync();
                    SendMessage("version " + ProjectManager.Instance.ViewerVersion + " pgfversion " + ProjectManager.Instance.ViewerPgfVersion);
                }
                else {
                    DisconnectFromViewer();
                    return false;
                }
            }
            catch (Exception e) {
                DisconnectFromViewer();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The remote file name and the game title are escaped because the "loadusb" command
        /// separates its arguments with spaces. With EscapeDataString, a title such as "My Game" is
        /// sent as "My%20Game".
        /// </summary>
        public void SendProjectToViewer(string projectFileName) {
            if (!string.IsNullOrEmpty(m_connectedDevice)) {
                m_projectZipFile = projectFileName;

                if (GSEngine.GS_SendProjectToADBViewer(projectFileName, m_connectedDevice)) {
                    string projectRemoteName = GSEngine.GS_GetAdbProjectFile();
                    if (!string.IsNullOrEmpty(projectRemoteName)) {
                        string escapedRemoteName = Uri.EscapeUriString(projectRemoteName);
                        SendMessage("loadusb " + escapedRemoteName + " " + Uri.EscapeDataString(ProjectManager.Instance.Game.Title));
                    }
                }
            }
        }

        /// <summary>
        /// Each message is one UTF-8 line ending in "\n". A failed write closes the stream and
        /// clears m_socket, so Connected turns false and the reader loop stops. Without a stream
        /// the call does nothing.
        /// </summary>
        public void SendMessage(string message) {
            if (m_viewerStream != null) {
                try {
                    message += "\n";
                    byte[] buffer = Encoding.UTF8.GetBytes(message);
                    m_viewerStream.Write(buffer, 0, buffer.Length);
                    m_viewerStream.Flush();
                }
                catch (Exception e) {
                    m_viewerStream.Close();
                    m_viewerStream = null;
                    m_socket = null;
                }
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// SendMessage may itself close and clear the stream when the write fails, so the stream is
        /// checked again before it is closed.
        /// </summary>
        private void DisconnectFromViewer() {
            if (m_viewerStream != null) {
                SendMessage("bye");

                if (m_viewerStream != null) {
                    m_viewerStream.Close();
                }
            }
            m_viewerStream = null;
            m_socket = null;
            m_connectedDevice = null;
        }

        #region Thread Processing Methods

        /// <summary>
        /// Device ids are queried only while no viewer is connected. The stored list is replaced
        /// only when the number of devices differs. The change events are raised on this worker
        /// thread. Polling waits 6 s while a socket exists and 3 s otherwise; any exception ends
        /// the loop.
        /// </summary>
        private void AdbUpdateThreadDoWork(object sender, DoWorkEventArgs e) {
            try {
                while (!m_disposed) {
                    if (!Connected) {
                        string[] deviceIds;
                        GSEngine.GS_GetAdbDevices(out deviceIds);
                        if (deviceIds.Length != m_devices.Length) {
                            OnPropertyChanging("AndroidPeers");
                            m_devices = deviceIds;
                            OnPropertyChanged("AndroidPeers");
                        }
                    }
                    if (m_socket != null) {
                        Thread.Sleep(6000);
                    }
                    else {
                        Thread.Sleep(3000);
                    }
                }
            }
            catch (Exception ex) {
            }
        }

        /// <summary>
        /// Checks every 100 ms and drains everything available into one string, then publishes
        /// each of its lines as one message.
        /// </summary>
        private void ViewerStreamThreadDoWork(object sender, DoWorkEventArgs e) {
            // The stream is captured once at the start. The loop ends when the field is cleared or
            // this stream can no longer be read.
            try {
                byte[] myReadBuffer = new byte[1024];
                NetworkStream stream = m_viewerStream;
                while (m_viewerStream != null && stream.CanRead) {
                    if (stream.DataAvailable) {
                        // Fills the Message
                        string message = "";
                        do {
                            int numberOfBytesRead = stream.Read(myReadBuffer, 0, myReadBuffer.Length);

                            // Converts byte[] to string and appends to the message received
                            message += Encoding.UTF8.GetString(myReadBuffer, 0, numberOfBytesRead);
                        } while (stream.DataAvailable);

                        // Publishes the message, one line at a time
                        foreach (string line in message.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)) {
                            ViewerMessages.OnNext(line);
                        }
                    }

                    Thread.Sleep(100);
                }
            }
            catch (Exception ex) {
            }
        }

        #endregion

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        #endregion
    }
}
