/*
 * Drives the launcher's Main against an HttpListener on a free loopback port that serves
 * m_content. Flags switch the server between answering Range requests and sending a Content-Length
 * or chunked body. Main's arguments are a leading id followed by pairs of URL and destination
 * path, and each download is compared byte for byte with m_content. A separate test reads
 * InstalledProduct from a temporary uninstall entry under HKCU.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Win32;
using Xunit;

namespace DrataZo.Tests.Launcher
{
    /// <summary>
    /// The launcher's jobs run through its own Main against an HttpListener on 127.0.0.1.
    /// </summary>
    public class LauncherTests : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_prefix;
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
        private byte[] m_content;
        /// <summary>
        /// Set by each test before Download. The defaults serve the whole body with a
        /// Content-Length and no range support.
        /// </summary>
        private bool m_ranges, m_length = true;

        public LauncherTests()
        {
            // Binding port 0 lets the OS pick a free port, which is read back and released so that
            // HttpListener can take it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            m_prefix = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(m_prefix);
            m_listener.Start();
            // Serve runs in the background until the listener stops, because Main blocks the test
            // thread while it downloads.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once the listener is stopped or closed, and that ends the
                // loop.
                try { context = await m_listener.GetContextAsync(); }
                catch (Exception) { return; }
                var response = context.Response;
                long from = 0, to = m_content.Length - 1;
                string range = context.Request.Headers["Range"];
                if (m_ranges)
                {
                    response.AddHeader("Accept-Ranges", "bytes");
                    if (range != null)
                    {
                        // Only the "bytes=from-to" and "bytes=from-" forms are read. With 10
                        // bytes, "bytes=2-" gives from 2, to 9, "bytes 2-9/10" and 8 bytes.
                        var parts = range.Substring("bytes=".Length).Split('-');
                        from = long.Parse(parts[0]);
                        if (parts[1].Length > 0) to = Math.Min(to, long.Parse(parts[1]));
                        response.StatusCode = 206;
                        response.AddHeader("Content-Range", $"bytes {from}-{to}/{m_content.Length}");
                    }
                }
                // Without a Content-Length the body is sent chunked, so the client only learns the
                // size when the stream ends.
                if (m_length) response.ContentLength64 = to - from + 1;
                else response.SendChunked = true;
                // A HEAD request gets the same headers, including the length, but no body.
                if (context.Request.HttpMethod != "HEAD")
                    response.OutputStream.Write(m_content, (int)from, (int)(to - from + 1));
                response.Close();
            }
        }

        private byte[] Download(params string[] names)
        {
            var args = new[] { "{00000000-0000-0000-0000-000000000000}" }.Concat(names.SelectMany(n => new[] { m_prefix + n, Path.Combine(m_folder, n) })).ToArray();
            Assert.Equal(0, global::Launcher.Program.Main(args));
            return File.ReadAllBytes(Path.Combine(m_folder, names[0]));
        }

        /// <summary>
        /// i×7 alone would repeat every 256 bytes, and the i/251 term breaks that. For example, i =
        /// 251 gives 222 rather than the 197 of plain i×7. A block written at a shifted offset
        /// therefore compares unequal.
        /// </summary>
        private static byte[] Bytes(int length) => Enumerable.Range(0, length).Select(i => (byte)(i * 7 + i / 251)).ToArray();

        [Fact]
        public void LargeFileComesBackThroughSegments()
        {
            m_content = Bytes(2500000);
            m_ranges = true;
            Assert.Equal(m_content, Download("a.bin"));
            // Only the finished file may remain in the folder, with nothing else left beside it.
            Assert.Equal(new[] { "a.bin" }, Directory.GetFiles(m_folder).Select(Path.GetFileName));
        }

        [Fact]
        public void FileWithoutRangesComesBackWhole()
        {
            m_content = Bytes(1500000);
            Assert.Equal(m_content, Download("b.bin"));

            // A partial file left by an earlier run: the server sends the whole file again, and it
            // is written from the start.
            using (var partial = File.OpenWrite(Path.Combine(m_folder, "b.bin"))) partial.SetLength(50000);
            // The 50000-byte file is what a broken earlier download leaves. With no range support
            // the server resends from byte 0, and the result must still equal the full content.
            Assert.Equal(m_content, Download("b.bin"));
        }

        [Fact]
        public void FileWithoutContentLengthComesBackWhole()
        {
            m_content = Bytes(40000);
            m_length = false;
            Assert.Equal(m_content, Download("c.bin"));
        }

        [Fact]
        public void UnreachableUrlFails()
        {
            // With the listener stopped no connection succeeds, and Main must return 1 instead of
            // 0.
            m_listener.Stop();
            Assert.Equal(1, global::Launcher.Program.Main(new[] { "x", m_prefix + "d.bin", Path.Combine(m_folder, "d.bin") }));
        }

        [Fact]
        public async Task InstalledProductReadsTheUninstallEntry()
        {
            string id = "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            string keyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + id;
            using (var key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue("DisplayName", "DrataZo");
                key.SetValue("DisplayVersion", "1.2.3");
                // The id is upper-cased in braces and the entry marks itself as a Windows
                // Installer one. The test expects this to read back as installed for the current
                // user.
                key.SetValue("WindowsInstaller", 1);
            }
            try
            {
                var product = new global::Launcher.InstalledProduct(id);
                Assert.Equal(global::Launcher.InstalledProduct.InstallState.InstalledCurrentUser, product.State);
                Assert.Equal("DrataZo", product.DisplayName);
                Assert.Equal("1.2.3", product.DisplayVersion);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(keyName);
            }

            // A fresh, unregistered id must report not installed, and Uninstall must return false
            // for it.
            var unknown = new global::Launcher.InstalledProduct("{" + Guid.NewGuid() + "}");
            Assert.False(unknown.IsInstalled);
            Assert.False(await unknown.Uninstall());
        }

        public void Dispose()
        {
            m_listener.Close();
            if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
        }
    }
}
