/*
 * Stand-in for Apple.DNSSD, the managed DNS-SD (Bonjour) API, which needs the Bonjour service and
 * is not served by any package registry here. It is a plain in-process stand-in, enough for the
 * editor's BonjourConnector to run against a viewer on this machine: Register adds a service to a
 * table inside this process (its host is "localhost" unless one is given), Browse reports the
 * services of its type appearing (flag Add) and going (no flag), Resolve gives a service's host and
 * port, and QueryRecord an IPv4 address (record type 1, class 1) of a host name through the
 * system's resolver. Nothing goes on the network. Replies arrive on pool threads, in order for each
 * ServiceRef, and stop once it is disposed. Only the members the editor calls are here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Apple.DNSSD
{
    [Flags]
    public enum ServiceFlags
    {
        Add = 1,
    }

    public enum ErrorCode
    {
        NoError,
        NoSuchName,
    }

    /// <summary>
    /// One registration, browse, resolve or query. Disposing it withdraws a registration and stops
    /// the replies.
    /// </summary>
    public class ServiceRef : IDisposable
    {
        private readonly Action m_withdraw;
        private Task m_replies = Task.CompletedTask;
        private bool m_disposed;

        internal ServiceRef(Action withdraw)
        {
            m_withdraw = withdraw;
        }

        internal void Reply(Action reply)
        {
            lock (this)
            {
                m_replies = m_replies.ContinueWith(t => { if (!m_disposed) reply(); });
            }
        }

        public void Dispose()
        {
            m_disposed = true;
            m_withdraw?.Invoke();
        }
    }

    public static class DNSService
    {
        public delegate void RegisterReply(ServiceRef sdRef, ServiceFlags flags, ErrorCode errorCode, string name, string regtype, string domain);
        public delegate void BrowseReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string serviceName, string regtype, string replyDomain);
        public delegate void ResolveReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, string hostName, int port, byte[] txtRecord);
        public delegate void QueryRecordReply(ServiceRef sdRef, ServiceFlags flags, int interfaceIndex, ErrorCode errorCode, string fullName, int rrtype, int rrclass, byte[] rdata, int ttl);

        private const string Domain = "local.";

        private class Service
        {
            public string Name, Type, Host;
            public int Port;
            public byte[] Txt;
        }

        private class Browser
        {
            public string Type;
            public ServiceRef Ref;
            public BrowseReply Reply;
        }

        private static readonly List<Service> s_services = new List<Service>();
        private static readonly List<Browser> s_browsers = new List<Browser>();

        /// <summary>
        /// Service types are compared with their trailing dot, as the daemon reports them.
        /// </summary>
        private static string TypeOf(string regtype)
        {
            return regtype.EndsWith(".") ? regtype : regtype + ".";
        }

        /// <summary>
        /// A name already taken for the type gets a number, as the daemon renames a conflict.
        /// </summary>
        public static ServiceRef Register(ServiceFlags flags, int interfaceIndex, string name, string regtype, string domain, string host, ushort port, byte[] txtRecord, RegisterReply callBack)
        {
            var service = new Service { Type = TypeOf(regtype), Host = host ?? "localhost", Port = port, Txt = txtRecord };
            var sdRef = new ServiceRef(() => Withdraw(service));
            lock (s_services)
            {
                name = name ?? Environment.MachineName;
                service.Name = name;
                for (int n = 2; s_services.Any(s => s.Type == service.Type && s.Name == service.Name); n++)
                {
                    service.Name = name + " (" + n + ")";
                }
                s_services.Add(service);
                sdRef.Reply(() => callBack(sdRef, 0, ErrorCode.NoError, service.Name, service.Type, Domain));
                Announce(service, ServiceFlags.Add);
            }
            return sdRef;
        }

        public static ServiceRef Browse(ServiceFlags flags, int interfaceIndex, string regtype, string domain, BrowseReply callBack)
        {
            var browser = new Browser { Type = TypeOf(regtype), Reply = callBack };
            browser.Ref = new ServiceRef(() => { lock (s_services) s_browsers.Remove(browser); });
            lock (s_services)
            {
                s_browsers.Add(browser);
                foreach (var service in s_services.Where(s => s.Type == browser.Type))
                {
                    Tell(browser, service, ServiceFlags.Add);
                }
            }
            return browser.Ref;
        }

        public static ServiceRef Resolve(ServiceFlags flags, int interfaceIndex, string name, string regtype, string domain, ResolveReply callBack)
        {
            var sdRef = new ServiceRef(null);
            lock (s_services)
            {
                var service = s_services.FirstOrDefault(s => s.Type == TypeOf(regtype) && s.Name == name);
                if (service != null)
                {
                    sdRef.Reply(() => callBack(sdRef, 0, interfaceIndex, ErrorCode.NoError, service.Name + "." + service.Type + Domain, service.Host, service.Port, service.Txt));
                }
                else
                {
                    sdRef.Reply(() => callBack(sdRef, 0, interfaceIndex, ErrorCode.NoSuchName, null, null, 0, null));
                }
            }
            return sdRef;
        }

        public static ServiceRef QueryRecord(ServiceFlags flags, int interfaceIndex, string fullname, int rrtype, int rrclass, QueryRecordReply callBack)
        {
            var sdRef = new ServiceRef(null);
            sdRef.Reply(() =>
            {
                IPAddress address = null;
                try
                {
                    if (rrtype == 1 && rrclass == 1)
                    {
                        address = Dns.GetHostAddresses(fullname.TrimEnd('.')).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    }
                }
                catch (SocketException)
                {
                }
                if (address != null)
                {
                    callBack(sdRef, 0, interfaceIndex, ErrorCode.NoError, fullname, rrtype, rrclass, address.GetAddressBytes(), 120);
                }
                else
                {
                    callBack(sdRef, 0, interfaceIndex, ErrorCode.NoSuchName, fullname, rrtype, rrclass, null, 0);
                }
            });
            return sdRef;
        }

        private static void Withdraw(Service service)
        {
            lock (s_services)
            {
                if (s_services.Remove(service))
                {
                    Announce(service, 0);
                }
            }
        }

        private static void Announce(Service service, ServiceFlags flags)
        {
            foreach (var browser in s_browsers.Where(b => b.Type == service.Type))
            {
                Tell(browser, service, flags);
            }
        }

        private static void Tell(Browser browser, Service service, ServiceFlags flags)
        {
            browser.Ref.Reply(() => browser.Reply(browser.Ref, flags, 0, ErrorCode.NoError, service.Name, service.Type, Domain));
        }
    }
}
