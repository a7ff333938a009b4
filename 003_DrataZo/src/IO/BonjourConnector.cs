/*
 * Advertises this process as a DNS-SD creator service on its own TCP socket, browses for iPhone,
 * iPad and Android viewer services, and keeps the viewers it finds in two peer sets that raise
 * property change notifications. Start and stop requests are queued and carried out by a
 * background loop that wakes every 100 ms, so registering, browsing and socket setup happen off
 * the caller's thread. Setting CurrentPeer starts a chain of callbacks: resolve yields the port,
 * an address query yields the IPv4 address, and then the advertised socket connects out and reads
 * lines that are pushed to ViewerMessages. Sending a project writes a load command over that
 * socket and serves the zip file from an HttpListener on a fixed port. The DNS-SD handles and the
 * socket are fields shared by all these callbacks, and InternalStopSearching releases them
 * together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Reactive.Subjects;
using Apple.DNSSD;
using DrataZo.GameObjects;
using System.Threading.Tasks;

namespace DrataZo.IO
{
    /// <summary>
    /// Instance returns whichever object was constructed last, because each constructor overwrites
    /// the static field.
    /// </summary>
    internal class BonjourConnector : IRemoteConnector, IDisposable, IHasProperties
    {
        /// <summary>
        /// Viewer service types that are browsed for; CREATOR_NAME is the type this process
        /// registers under, and QueryAnswered compares a peer's type with ANDROID_NAME.
        /// </summary>
        public const string IPHONE_NAME = "_IPhoneGSViewer._tcp.";
        public const string IPAD_NAME = "_IPadGSViewer._tcp.";
        public const string ANDROID_NAME = "_AndroidGSViewer._tcp.";
        public const string CREATOR_NAME = "_DrataZoCreator._tcp.";
        /// <summary>
        /// Size of each socket read, so a viewer line that is longer than this, or split across two
        /// reads, reaches ViewerMessages as two pieces.
        /// </summary>
        const int BUFFER_SIZE = 1024;

        #region Enums

        private enum Command
        {
            StartSearching,
            StopSearching
        }

        #endregion

        #region Fields

        /// <summary>
        /// Filled from any thread by StartSearching and StopSearching and drained only by the
        /// constructor's loop, so setup and teardown run one at a time in request order.
        /// </summary>
        private ConcurrentQueue<Command> m_commandQueue = new ConcurrentQueue<Command>();

        static BonjourConnector m_instance;
        Socket m_socket;
        HttpListener m_httpListener;
        /// <summary>
        /// One buffer serves every receive; this works only because OnReadSocket posts the next
        /// receive after decoding the current one.
        /// </summary>
        public byte[] m_buffer = new byte[BUFFER_SIZE];

        ServiceRef m_creatorRegistrar;
        ServiceRef m_iPadBrowser;
        ServiceRef m_iPhoneBrowser;
        ServiceRef m_androidBrowser;
        ServiceRef m_resolver;
        ServiceRef m_recordQuery;
        string m_name;
        /// <summary>
        /// HashSets, so a peer that equals one already stored is not added twice.
        /// </summary>
        ICollection<PeerData> m_iOSPeers;
        ICollection<PeerData> m_androidPeers;
        /// <summary>
        /// The viewer chosen for a connection; it is cleared when resolving fails, when resolving
        /// throws, or when its service is lost.
        /// </summary>
        PeerData m_currentPeer;

        ISubject<string> m_viewerMessages = new Subject<string>();

        #endregion

        #region Constructors & Destructors

        public BonjourConnector()
        {
            m_iOSPeers = new HashSet<PeerData>();
            m_androidPeers = new HashSet<PeerData>();
            m_httpListener = new HttpListener();

            m_instance = this;

            // The loop never exits, and the outer catch swallows any failure so that later
            // commands are still processed.
            Task.Run(
                async () =>
                {
                    for (; ; )
                    {
                        await Task.Delay(100).ConfigureAwait(false);

                        Command cmd;
                        try
                        {
                            while (m_commandQueue.TryDequeue(out cmd))
                            {
                                if (cmd == Command.StopSearching)
                                {
                                    InternalStopSearching();
                                }
                                else if (cmd == Command.StartSearching)
                                {
                                    try
                                    {
                                        // tcpReply is null here, so the lambda after ?? is always
                                        // the callback that gets passed.
                                        DNSService.RegisterReply tcpReply = null;
                                        var endPoint = new IPEndPoint(IPAddress.Any, 0);

                                        // The socket is bound to port 0 so the OS picks a free
                                        // port, and that port is what gets advertised. The same
                                        // socket is later used by QueryAnswered to connect out to
                                        // the chosen viewer. What is running is stopped first, so
                                        // no earlier socket or registration is left behind.
                                        InternalStopSearching();
                                        m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                        m_socket.Bind(endPoint);

                                        // LocalEndPoint now holds the port the OS chose; for
                                        // example, if it picks 52114, that is the port advertised
                                        // under CREATOR_NAME.
                                        endPoint = (IPEndPoint)m_socket.LocalEndPoint;

                                        // The service name is the Windows user name; browsing for
                                        // viewers starts only in ServiceRegistered, once the reply
                                        // reports no error.
                                        m_creatorRegistrar = DNSService.Register(0, 0, Environment.UserName, CREATOR_NAME, null, null,
                                                (ushort)endPoint.Port, null,
                                                tcpReply = tcpReply ??
                                               ((sref, flags, errorCode, name, regType, domain) =>
                                                {
                                                    if (errorCode == ErrorCode.NoError)
                                                        ServiceRegistered(sref, flags, name, regType, domain);
                                                }));
                                    }
                                    catch (Exception)
                                    {
                                        // Clearing the socket makes Connected false, and
                                        // SendMessage and StartHttpListener then do nothing.
                                        m_socket = null;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            );
        }

        /// <summary>
        /// With disposing false, Dispose does nothing, so the DNS-SD handles and the socket are
        /// released only on the explicit Dispose path.
        /// </summary>
        ~BonjourConnector()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// InternalStopSearching runs directly on the caller's thread here, not through the command
        /// queue, and m_disposed makes any second call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
            {
                // Free other state (managed objects).
                InternalStopSearching();
                m_disposed = true;
            }
        }

        public static BonjourConnector Instance
        {
            get { return m_instance; }
        }
        public ICollection<PeerData> IOSPeers
        {
            get { return m_iOSPeers; }
        }

        public ICollection<PeerData> AndroidPeers
        {
            get { return m_androidPeers; }
        }

        /// <summary>
        /// The setter raises no property change events; a non-null value only starts a resolve, and
        /// ServiceResolved continues the chain asynchronously.
        /// </summary>
        public PeerData CurrentPeer
        {
            get { return m_currentPeer; }
            set
            {
                m_currentPeer = value;
                if (value == null) return;
                try
                {
                    m_resolver = DNSService.Resolve(0, value.InterfaceIndex, value.Name, value.Type, value.Domain,
                        (sdRef, flags, interfaceIndex, errorCode, fullName, hostName,
                            port, txtRecord) =>
                        {
                            // A failed resolve clears the field directly, bypassing the setter, so
                            // no new resolve is started.
                            if (errorCode == ErrorCode.NoError)
                                ServiceResolved(sdRef, flags, interfaceIndex, fullName, hostName, port, txtRecord);
                            else
                                m_currentPeer = null;
                        });
                }
                catch
                {
                    m_currentPeer = null;
                }
            }
        }

        /// <summary>
        /// The same fixed port appears in the load message and in the listener prefix, so both must
        /// agree.
        /// </summary>
        public int HttpPort
        {
            get { return 30101; }
        }

        string m_projectZipFile;
        public string ProjectZipFile
        {
            get { return m_projectZipFile; }
        }

        /// <summary>
        /// True only once QueryAnswered has connected the advertised socket to a viewer.
        /// </summary>
        public bool Connected
        {
            get { return m_socket != null && m_socket.Connected; }
        }

        public ISubject<string> ViewerMessages
        {
            get { return m_viewerMessages; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Both events start with an empty delegate, so they can be invoked without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangingEventHandler PropertyChanging = delegate { };

        protected void OnPropertyChanging(string name)
        {
            PropertyChanging(this, new PropertyChangingEventArgs(name));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The command takes effect within about 100 ms on the background loop; OnReadSocket also
        /// calls this to start over after the viewer link ends.
        /// </summary>
        public void StartSearching()
        {
            m_commandQueue.Enqueue(Command.StartSearching);
        }

        public void StopSearching()
        {
            m_commandQueue.Enqueue(Command.StopSearching);
        }

        /// <summary>
        /// Disposes each DNS-SD handle, shuts the socket down, and empties both peer sets without
        /// raising change notifications; CurrentPeer and the HTTP listener are left as they are.
        /// </summary>
        void InternalStopSearching()
        {
            if (m_creatorRegistrar != null)
            {
                m_creatorRegistrar.Dispose();
                m_creatorRegistrar = null;
            }
            if (m_iPhoneBrowser != null)
            {
                m_iPhoneBrowser.Dispose();
                m_iPhoneBrowser = null;
            }
            if (m_iPadBrowser != null)
            {
                m_iPadBrowser.Dispose();
                m_iPadBrowser = null;
            }
            if (m_androidBrowser != null)
            {
                m_androidBrowser.Dispose();
                m_androidBrowser = null;
            }
            if (m_resolver != null)
            {
                m_resolver.Dispose();
                m_resolver = null;
            }
            if (m_recordQuery != null)
            {
                m_recordQuery.Dispose();
                m_recordQuery = null;
            }
            if (m_socket != null)
            {
                try
                {
                    // Shutdown throws on a socket that was bound but never connected, so that
                    // error is ignored and the socket is still closed.
                    m_socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception) { }
                m_socket.Close();
                m_socket = null;
            }
            m_iOSPeers.Clear();
            m_androidPeers.Clear();
        }

        /// <summary>
        /// When the socket is not connected this does nothing, and send errors are swallowed;
        /// Android viewers get a separate newline after each message.
        /// </summary>
        public void SendMessage(string message)
        {
            if (m_socket != null && m_socket.Connected)
            {
                try
                {
                    m_socket.Send(Encoding.UTF8.GetBytes(message));
                    if (m_requiresNewline)
                    {
                        m_socket.Send(Encoding.UTF8.GetBytes("\n"));
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Space-separated fields, with the file name and title escaped so spaces inside them do
        /// not split the command; for example, "C:\p\My Game.zip" titled "Space Run" ends with
        /// "30101 My%20Game.zip Space%20Run".
        /// </summary>
        public void SendProjectToViewer(string projectFileName)
        {
            m_projectZipFile = projectFileName;
            SendMessage("load " + ProjectManager.Instance.ViewerVersion + " " + ProjectManager.Instance.ViewerPgfVersion + " " + HttpPort + " " + Uri.EscapeDataString(Path.GetFileName(projectFileName)) + " " + Uri.EscapeDataString(ProjectManager.Instance.Game.Title));

            StartHttpListener();
        }

        /// <summary>
        /// Only one BeginGetContext is issued, and HttpListenerCallback does not issue another, so
        /// each call serves a single request.
        /// </summary>
        public void StartHttpListener()
        {
            if (m_socket != null && m_socket.Connected)
            {
                try
                {
                    var prefixes = this.m_httpListener.Prefixes;
                    prefixes.Clear();

                    prefixes.Add("http://+:" + HttpPort + "/");
                    m_httpListener.Start();
                    m_httpListener.BeginGetContext(new AsyncCallback(HttpListenerCallback), this);
                }
                catch (Exception) { }
            }
        }

        public void StopHttpListener()
        {
            try
            {
                var prefixes = this.m_httpListener.Prefixes;
                prefixes.Clear();
                m_httpListener.Stop();
            }
            catch (Exception) { }
        }

        #endregion

        /// <summary>
        /// The granted name is stored so that ServiceFound can skip this process's own service; all
        /// three browses share the same handling, where the Add flag means the service was found
        /// and anything else means it was lost.
        /// </summary>
        private void ServiceRegistered(ServiceRef sref, ServiceFlags flags, string name, string regType, string domain)
        {
            m_name = name;
            try
            {
                DNSService.BrowseReply replyIPhone = null;
                m_iPhoneBrowser = DNSService.Browse(0, 0, IPHONE_NAME, null, replyIPhone = replyIPhone ??
                                  ((_sref, _flags, _interfaceIndex, _errorCode, _name, _type, _domain) =>
                                   {
                                       if (_errorCode == ErrorCode.NoError)
                                       {
                                           if ((_flags & ServiceFlags.Add) != 0)
                                               ServiceFound(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                           else
                                               ServiceLost(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                       }
                                   }));

                DNSService.BrowseReply replyIPad = null;
                m_iPadBrowser = DNSService.Browse(0, 0, IPAD_NAME, null, replyIPad = replyIPad ??
                                  ((_sref, _flags, _interfaceIndex, _errorCode, _name, _type, _domain) =>
                                   {
                                       if (_errorCode == ErrorCode.NoError)
                                       {
                                           if ((_flags & ServiceFlags.Add) != 0)
                                               ServiceFound(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                           else
                                               ServiceLost(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                       }
                                   }));

                DNSService.BrowseReply replyAndroid = null;
                m_androidBrowser = DNSService.Browse(0, 0, ANDROID_NAME, null, replyAndroid = replyAndroid ??
                               ((_sref, _flags, _interfaceIndex, _errorCode, _name, _type, _domain) =>
                                {
                                    if (_errorCode == ErrorCode.NoError)
                                    {
                                        if ((_flags & ServiceFlags.Add) != 0)
                                            ServiceFound(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                        else
                                            ServiceLost(_sref, _flags, _interfaceIndex, _name, _type, _domain);
                                    }
                                }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A peer whose type is neither iOS nor Android is dropped, and the change events fire even
        /// when the set already held an equal peer.
        /// </summary>
        private void ServiceFound(ServiceRef sref, ServiceFlags flags, int ifIndex, string serviceName,
                                 string regType, string domain)
        {
            if (serviceName == m_name) return;
            var peer = new PeerData()
            {
                InterfaceIndex = ifIndex,
                Name = serviceName,
                Type = regType,
                Domain = domain,
                Address = null
            };
            if (peer.isIOS())
            {
                OnPropertyChanging("IOSPeers");
                m_iOSPeers.Add(peer);
                OnPropertyChanged("IOSPeers");
            }
            else if (peer.isAndroid())
            {
                OnPropertyChanging("AndroidPeers");
                m_androidPeers.Add(peer);
                OnPropertyChanged("AndroidPeers");
            }
        }

        /// <summary>
        /// A lost service is removed from its set by equality; if it was the current peer, setting
        /// CurrentPeer to null clears it without starting any DNS call.
        /// </summary>
        private void ServiceLost(ServiceRef sref, ServiceFlags flags, int ifIndex, string serviceName,
                                 string regType, string domain)
        {
            var peer = new PeerData()
            {
                InterfaceIndex = ifIndex,
                Name = serviceName,
                Type = regType,
                Domain = domain,
                Address = null
            };
            if (peer.isIOS())
            {
                OnPropertyChanging("IOSPeers");
                m_iOSPeers.Remove(peer);
                OnPropertyChanged("IOSPeers");
            }
            else if (peer.isAndroid())
            {
                OnPropertyChanging("AndroidPeers");
                m_androidPeers.Remove(peer);
                OnPropertyChanged("AndroidPeers");
            }

            if (peer.Equals(CurrentPeer))
                CurrentPeer = null;
        }

        /// <summary>
        /// Resolve is treated as one-shot: its handle is disposed on the first reply, and nothing
        /// more happens if CurrentPeer was cleared in the meantime.
        /// </summary>
        private void ServiceResolved(ServiceRef sref, ServiceFlags flags, int ifIndex, string fullName,
                                    string hostName, int port, byte[] txtRecord)
        {
            PeerData peer;
            if (m_resolver != null)
                m_resolver.Dispose();
            m_resolver = null;

            if (CurrentPeer == null) return;

            try
            {
                peer = CurrentPeer;
                peer.Port = port;
                DNSService.QueryRecordReply replyRecord = null;
                // Record type 1 with class 1 asks for the host's IPv4 A record in the IN class.
                m_recordQuery = DNSService.QueryRecord(0, ifIndex, hostName,
                    1, 1, replyRecord =
                    replyRecord ??
                    ((_sdRef, _flags, _interfaceIndex, _errorCode, _fullName,
                      _rrtype, _rrclass, _rdata, _ttl) => QueryAnswered(_sdRef, _flags,
                                                            _interfaceIndex,
                                                            _fullName, _rrtype,
                                                            _rrclass,
                                                            _rdata, _ttl)));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the first answer is used, after which the query is disposed; the address comes from
        /// the first four bytes of rdata.
        /// </summary>
        private void QueryAnswered(ServiceRef sref, ServiceFlags flags, int ifIndex, string fullName,
                                    int rrtype, int rrclass, byte[] rdata, int ttl)
        {
            if (m_recordQuery != null)
                m_recordQuery.Dispose();
            m_recordQuery = null;

            if (CurrentPeer == null) return;

            var peer = CurrentPeer;
            // The rdata bytes are in network order, and IPAddress expects its value laid out that
            // way, so on a little-endian machine the bytes 192,168,1,20 read back as 192.168.1.20.
            uint nip = BitConverter.ToUInt32(rdata, 0);
            var ipAddress = new IPAddress(nip);
            peer.Address = ipAddress;

            // Set for each connection and read by SendMessage.
            if (peer.Type == ANDROID_NAME)
            {
                this.m_requiresNewline = true;
            }
            else
            {
                this.m_requiresNewline = false;
            }

            try
            {
                // This is the socket bound and advertised at start; it connects out to the viewer
                // and then posts the first receive.
                m_socket.Connect(peer.Address, peer.Port);
                m_socket.BeginReceive(m_buffer, 0, BUFFER_SIZE, SocketFlags.None, OnReadSocket, m_socket);
            }
            catch (Exception) { }
        }

        public void OperationFailed(ServiceRef sref, ErrorCode error)
        {
        }

        /// <summary>
        /// Each line of a completed read is pushed to ViewerMessages as one message. Only one
        /// receive is pending at a time, so m_buffer is reused for the next read only after the
        /// current one is decoded. A read of 0 bytes means the viewer closed the link: searching
        /// starts over, as after a failed read, but only while the socket is still the current one;
        /// an older socket was stopped by the start that replaced it.
        /// </summary>
        private void OnReadSocket(IAsyncResult ar)
        {
            var client = (Socket)ar.AsyncState;
            try
            {
                var nReadBytes = client.EndReceive(ar);
                if (nReadBytes == 0)
                {
                    if (client == m_socket)
                        StartSearching();
                    return;
                }

                var str = Encoding.UTF8.GetString(m_buffer, 0, nReadBytes);
                // Splitting on both characters and dropping empty entries turns "a\r\nb\n" into
                // the two messages "a" and "b".
                foreach (var line in str.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    ViewerMessages.OnNext(line);
                }

                client.BeginReceive(m_buffer, 0, BUFFER_SIZE, SocketFlags.None, OnReadSocket, client);
            }
            catch (ObjectDisposedException)
            {
                if (client == m_socket)
                    StartSearching();
            }
            catch (Exception)
            {
                if (client == m_socket)
                    StartSearching();
            }
        }

        /// <summary>
        /// Static, so the connector is taken from AsyncState, which StartHttpListener set to this.
        /// </summary>
        static void HttpListenerCallback(IAsyncResult result)
        {
            try
            {
                BonjourConnector connector = (BonjourConnector)result.AsyncState;
                var context = connector.m_httpListener.EndGetContext(result);
                var request = context.Request;
                var fileName = Path.GetFileName(connector.m_projectZipFile);
                // The request is accepted when its unescaped path ends with the project file name,
                // which SendProjectToViewer sent escaped. The copy runs on a long-running task so
                // the listener callback returns quickly.
                if (request != null && request.Url.LocalPath.EndsWith(fileName))
                {
                    Task.Factory.StartNew((ctx) => connector.SendProjectFile((HttpListenerContext)ctx), context, TaskCreationOptions.LongRunning);
                }
                else
                {
                    var response = context.Response;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The length is set before any bytes are written because chunked sending is off; the file
        /// is copied in 64 KB blocks, so a 153600-byte file is read as 65536, 65536 and 22528 bytes
        /// before Read returns 0.
        /// </summary>
        void SendProjectFile(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;

            try
            {
                using (var stream = File.OpenRead(m_projectZipFile))
                {
                    response.ContentLength64 = stream.Length;
                    response.SendChunked = false;
                    response.ContentType = "application/octet-stream";
                    response.AddHeader("Content-disposition", "attachment; filename=" + Path.GetFileName(m_projectZipFile));

                    byte[] buffer = new byte[1024 * 64];
                    BinaryWriter writer = new BinaryWriter(response.OutputStream);
                    int nbytes;
                    while ((nbytes = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, nbytes);
                        writer.Flush();
                    }
                    // Closing the BinaryWriter also closes the response's output stream, which
                    // ends the response.
                    writer.Close();
                }
            }
            catch (Exception)
            {
                // The viewer's download ends at once instead of waiting on an open response.
                response.Abort();
            }
        }

        /// <summary>
        /// True only while connected to an Android viewer, as decided in QueryAnswered.
        /// </summary>
        bool m_requiresNewline = false;
        bool m_disposed;
    }
}
