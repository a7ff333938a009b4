using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
namespace DrataZo.Utility
{
    public static class TcpPort
    {
        const string PortReleaseGuid = "8875BD8E-4D5B-11DE-B2F4-691756D89593";

        /// <summary>
        /// Returns the next available TCP port.
        /// </summary>
        /// <param name="startPort">the port to start with</param>
        /// <returns>0 means no more ports available</returns>
        public static UInt16 FindNextAvailablePort(UInt16 startPort)
        {
            UInt16 tmp = startPort;
            bool isAvailablePort = true;
            // Named mutex, so every caller that uses this same name waits on the same lock while
            // the port search runs.
            var mutex = new Mutex(false, "Global/" + PortReleaseGuid);

            // Hold this thread so nothing else on this machine does this at the same time.
            mutex.WaitOne();
            try
            {
                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                // Snapshot taken once. Only listening sockets count, and a port opened after this
                // call is not seen.
                IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();

                while (true)
                {
                    if (isAvailablePort == false)
                    {
                        tmp++;
                        isAvailablePort = true;
                    }

                    foreach (IPEndPoint endpoint in tcpConnInfoArray)
                    {
                        if (endpoint.Port == tmp)
                        {
                            isAvailablePort = false;
                            break;
                        }
                    }

                    // Stops at 65535 so tmp++ never wraps to 0. With listeners on 8080 and 8081, a
                    // start of 8080 returns 8082.
                    if (isAvailablePort || tmp >= UInt16.MaxValue)
                        break;
                }

                // Only the last port checked, 65535, can still be taken here, and 0 signals that.
                if (!isAvailablePort)
                {
                    tmp = 0; // no ports available
                }
            }
            finally
            {
                // Release the mutex so some other thread/process can use it, if there is one waiting right now.
                mutex.ReleaseMutex();
            }
            return tmp;
        }
    }

}
