/*
 * Serves a temporary folder through one WebServer shared by all tests as an xUnit class fixture.
 * The folder holds an index, a script and a text file. The tests check content types, that an
 * unserved extension gets a 404, byte ranges, and If-Modified-Since handling.
 */
using System;
using System.IO;
using System.Net;
using DrataZo.Utility;
using Xunit;

namespace DrataZo.Tests.Preview
{
    /// <summary>
    /// The web server of the browser previews, serving a folder under the WebPreview prefix as
    /// App.Server does (WebServer.Initialize serves its copy of Web that way).
    /// </summary>
    public class WebServerTests : IClassFixture<WebServerTests.Site>
    {
        /// <summary>
        /// xUnit creates the Site once for the class and disposes it after the last test, so the
        /// server is started and stopped only once.
        /// </summary>
        public class Site : IDisposable
        {
            public readonly string Root = Path.Combine(Path.GetTempPath(), "webserver-" + Guid.NewGuid().ToString("N"));
            public readonly WebServer Server = new WebServer();

            public Site()
            {
                Directory.CreateDirectory(Root);
                File.WriteAllText(Path.Combine(Root, "index.html"), "<p>player</p>");
                File.WriteAllText(Path.Combine(Root, "game.js"), "0123456789");
                File.WriteAllText(Path.Combine(Root, "notes.txt"), "not served");
                // notes.txt is written only to show that a file of a type the server does not
                // serve answers 404 even though it exists.
                Server.Serve(Root, "WebPreview");
            }

            public void Dispose()
            {
                Server.Stop();
                Server.Dispose();
                Directory.Delete(Root, true);
            }
        }

        private readonly Site m_site;

        public WebServerTests(Site site)
        {
            m_site = site;
        }

        /// <summary>
        /// HttpWebRequest throws WebException for 404 and 304. Returning the attached response lets
        /// tests assert those codes, while failures with no response still throw.
        /// </summary>
        private HttpWebResponse Get(string path, Action<HttpWebRequest> setUp = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(m_site.Server.RequestAddress + path);
            setUp?.Invoke(request);
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                return (HttpWebResponse)e.Response;
            }
        }

        private static string Body(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void ServesTheIndexAndEachFileWithItsTypeButNoUnservedType()
        {
            using (var response = Get(""))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("text/html", response.ContentType);
                Assert.Equal("<p>player</p>", Body(response));
            }
            using (var response = Get("game.js"))
            {
                Assert.Equal("application/javascript", response.ContentType);
                Assert.Equal("0123456789", Body(response));
            }
            using (var response = Get("notes.txt"))
            {
                Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            }
        }

        [Fact]
        public void ServesTheRangeAsked()
        {
            using (var response = Get("game.js", r => r.AddRange(2, 5)))
            {
                Assert.Equal(HttpStatusCode.PartialContent, response.StatusCode);
                // Asking for bytes 2 to 5 of the ten-byte "0123456789" must return "2345" and
                // report the total length of 10.
                Assert.Equal("bytes 2-5/10", response.Headers["Content-Range"]);
                Assert.Equal("2345", Body(response));
            }
        }

        [Fact]
        public void AnswersNotModifiedUnlessTheFileIsNewer()
        {
            DateTime modified;
            using (var response = Get("game.js"))
            {
                modified = response.LastModified;
            }
            // A date equal to the file's Last-Modified time must get 304.
            using (var response = Get("game.js", r => r.IfModifiedSince = modified))
            {
                Assert.Equal(HttpStatusCode.NotModified, response.StatusCode);
            }
            // One second earlier makes the file newer than the client's copy, so the full file is
            // sent.
            using (var response = Get("game.js", r => r.IfModifiedSince = modified.AddSeconds(-1)))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            }
        }
    }
}
