/*
 * Runs BonjourConnector against the in-process DNS-SD service and a TCP listener that plays the
 * viewer. The fake viewer registers itself, and the connector must find it, connect, split its
 * reply into lines and send to it. It must then reconnect for a second preview and drop the link
 * when the viewer leaves. A browse on the creator type counts the connector's own registrations.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Apple.DNSSD;
using DrataZo.IO;
using Xunit;

namespace DrataZo.Tests.Preview
{
    /// <summary>
    /// The remote preview over Bonjour: the connector against the in-process DNS-SD stand-in and a
    /// fake viewer the test runs on 127.0.0.1.
    /// </summary>
    public class BonjourConnectorTests
    {
        /// <summary>
        /// Polls about every 50 ms, up to 100 times (roughly 5 s), until the value is no longer
        /// default. For a bool this means waiting for true, which is why disconnection is polled as
        /// !Connected.
        /// </summary>
        private static async Task<T> Until<T>(Func<T> value)
        {
            for (int i = 0; i < 100; i++)
            {
                var result = value();
                if (!Equals(result, default(T)))
                {
                    return result;
                }
                await Task.Delay(50);
            }
            throw new TimeoutException();
        }

        private static string Take(BlockingCollection<string> messages)
        {
            string message;
            // Waits up to 5 s for the next message the connector passed on from the viewer.
            Assert.True(messages.TryTake(out message, 5000));
            return message;
        }

        [Fact]
        public async Task FindsTheViewerReadsEachReplyLineAndKeepsTheNextPreviewLinked()
        {
            var viewer = new TcpListener(IPAddress.Loopback, 0);
            viewer.Start();
            var connector = new BonjourConnector();
            var messages = new BlockingCollection<string>();
            connector.ViewerMessages.Subscribe(messages.Add);
            var creators = new ConcurrentDictionary<string, bool>();
            try
            {
                // The host is left null, so the DNS-SD service reports "localhost" with the
                // listener's port.
                using (DNSService.Register(0, 0, "Test iPad", BonjourConnector.IPAD_NAME, null, null, (ushort)((IPEndPoint)viewer.LocalEndpoint).Port, null, delegate { }))
                using (DNSService.Browse(0, 0, BonjourConnector.CREATOR_NAME, null, (sref, flags, ifIndex, error, name, type, domain) =>
                {
                    // Entries are keyed by name. A second registration by the connector would be
                    // renamed "name (2)" and show up as a second entry.
                    if ((flags & ServiceFlags.Add) != 0) creators[name] = true; else creators.TryRemove(name, out _);
                }))
                {
                    connector.StartSearching();
                    // Setting CurrentPeer makes the connector connect, and the viewer's accept
                    // below receives that connection.
                    connector.CurrentPeer = await Until(() => connector.IOSPeers.FirstOrDefault(p => p.Name == "Test iPad"));
                    TcpClient second;
                    using (var link = await viewer.AcceptTcpClientAsync())
                    {
                        await Until(() => connector.Connected);
                        // Two newline-terminated lines sent in one write must arrive as two
                        // messages without their newlines.
                        var reply = Encoding.UTF8.GetBytes("stats 60 6400000 3200000 1000000 800000\nversion 1.0.0 pgfversion 0.1\n");
                        link.GetStream().Write(reply, 0, reply.Length);
                        Assert.Equal("stats 60 6400000 3200000 1000000 800000", Take(messages));
                        Assert.Equal("version 1.0.0 pgfversion 0.1", Take(messages));

                        // Leaving the preview as RemotePreview.ExitPreview does, then the next one.
                        connector.StartSearching();
                        connector.CurrentPeer = null;
                        // Clearing CurrentPeer must close the first link before the same peer is
                        // chosen again.
                        Assert.True(await Until(() => !connector.Connected));
                        connector.CurrentPeer = await Until(() => connector.IOSPeers.FirstOrDefault(p => p.Name == "Test iPad"));
                        second = await viewer.AcceptTcpClientAsync();
                        await Until(() => connector.Connected);
                    }
                    using (second)
                    {
                        // The first viewer has closed: the second preview keeps its link.
                        await Task.Delay(500);
                        connector.SendMessage("play");
                        Assert.Equal("play", Encoding.UTF8.GetString(new BinaryReader(second.GetStream()).ReadBytes(4)));
                        // Only one creator registration may be visible after the reconnect.
                        Assert.Single(creators);
                    }
                    // The viewer has gone: the link is dropped and searching starts over.
                    Assert.True(await Until(() => !connector.Connected));
                }
                // Disposing the viewer's registration withdraws it, and the connector's browse
                // must then remove it from IOSPeers.
                Assert.True(await Until(() => connector.IOSPeers.Count == 0));
            }
            finally
            {
                connector.Dispose();
                viewer.Stop();
            }
        }
    }
}
