/*
 * Serves a directory of static files over HTTP on localhost. Initialize copies a Web folder found
 * beside the application into a per-instance temp directory and serves that copy. Serve binds an
 * HttpListener to the first port in a range that starts successfully, then a thread-pool loop in
 * Listen accepts requests and queues each one to ProcessRequest. ProcessRequest maps each request
 * to a file under rootPath and checks where it lies, its extension, whether it exists and
 * If-Modified-Since. It then streams the file whole or as a byte range. Stop and Dispose end the
 * accept loop, and Log receives one line per response or error.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;
using System.IO.Compression;

namespace DrataZo.Utility
{
    /// <summary>
    /// One instance serves one root at a time. Serve and Stop write rootPath, ignoreDirectory and
    /// stopSignal, while the accept thread and the request threads read them.
    /// </summary>
    public class WebServer
    {
        private const string scheme = "http";
        private const string host = "localhost";
        /// <summary>
        /// The one-argument Serve probes ports from defaultPort up to lastPort, the highest TCP
        /// port number, and keeps the first one that starts.
        /// </summary>
        private const int defaultPort = 12888;
        private const int lastPort = 65535;
        private const string defaultFile = "index.html";
        private const int chunkBufferSize = 8192;
        /// <summary>
        /// This is an upper bound for the range copy buffer; PipeStreamRange uses a smaller buffer
        /// when the range is shorter.
        /// </summary>
        private const int rangeBufferSize = 8192;
        
        /// <summary>
        /// This table is both the extension-to-MIME lookup and the whitelist: a file whose
        /// extension is not a key here gets 404. Keys use the default case-sensitive comparer, so
        /// ".PNG" is not found.
        /// </summary>
        private static Dictionary<string, string> contentTypeMap = new Dictionary<string, string>()
        {
            {".css", "text/css"},
            {".htm", "text/html"},
            {".html", "text/html"},
            {".js", "application/javascript"},
            {".json", "application/json"},
            {".xml", "application/xml"},

            {".png", "image/png"},
            {".jpg", "image/jpeg"},
            {".jpeg", "image/jpeg"},

            {".m4a", "audio/mp4"},
            {".ogg", "audio/ogg"},
            {".wav", "audio/wav"},
            {".asf", "audio/asf"},
            {".wma", "audio/wma"},
            {".mp3", "audio/mp3"},
        };
        
        private HttpListener listener;
        /// <summary>
        /// Listen signals this once its thread has started, so Serve does not return before the
        /// accept loop is running.
        /// </summary>
        private AutoResetEvent ready;
        /// <summary>
        /// The same name is used as the temp subfolder, as the URL segment in RequestAddress and as
        /// the prefix stripped from request paths.
        /// </summary>
        private string instanceDirectory = "WebPreview"; // NOTE: NEVER a blank string or null string.

        private string rootPath;
        /// <summary>
        /// Stored in the form "/name/"; a request path that starts with it has that segment removed
        /// before it is mapped to a file.
        /// </summary>
        private string ignoreDirectory;
        /// <summary>
        /// The accept loop reads this only after each GetContext call returns.
        /// </summary>
        private bool stopSignal;
        
        public int Port { get; private set; }
        public TextWriter Log { get; set; }
        
        public string RequestAddress
        {
            get
            {
                return string.Format("{0}://{1}:{2}/{3}/", 
                    scheme, 
                    host, 
                    Port,
                    instanceDirectory);
            }
        }
        
        public string LocalPath
        {
            get { return rootPath; }
        }

        /// <summary>
        /// Perform any initialization necessary before serving. This will copy 
        /// content off to a new temporary directory to use for serving.
        /// </summary>
        public void Initialize()
        {
            // NOTE: We must create a new directory specific to this instance 
            //       that contains its own copy of the data. This is useful if 
            //       we want to have multiple old SDKs open.
            string directoryTo = Path.Combine(App.TempPath, instanceDirectory);
            // Any failure while deleting or creating the directory is ignored, and initialization
            // goes on to the copy.
            try
            {
                if (Directory.Exists(directoryTo))
                {
                    Directory.Delete(directoryTo, true);
                }
                Directory.CreateDirectory(directoryTo);
            }
            catch
            {
            }

            // NOTE: First, we need to find out where the executing assembly is 
            //       so that we have a relative path to our Web directory. This 
            //       is necessary because we spawn off threads which can modify 
            //       the current directory for the application.
            string directoryFrom;

            // NOTE: Resolving the assembly location can fail; in that case the 
            //       path is calculated from the application base directory instead.
            try
            {
                directoryFrom = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                Uri uri = new Uri(directoryFrom);
                directoryFrom = Path.Combine(uri.LocalPath, "Web");
            }
            catch (UriFormatException)
            {
                // NOTE: The app base directory in this case is where the 
                //       Web directory is, so just use it rather than the path 
                //       of the executing assembly.
                directoryFrom = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web");
            }

            directoryFrom = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Web");
            // Throws before anything is copied or bound when no Web folder exists.
            if (string.IsNullOrEmpty(directoryFrom) || !Directory.Exists(directoryFrom))
            {
                throw new FileNotFoundException("Could not find the Web directory");
            }

            UtilityMethods.CopyDirectory(directoryFrom, directoryTo);

            // Passing instanceDirectory as the ignored prefix makes URLs under RequestAddress map
            // onto files at the root of the copy.
            Serve(directoryTo, instanceDirectory);
        }
        
        public void Serve(string relativePath)
        {
            Serve(relativePath, defaultPort, lastPort);
        }

        public void Serve(string relativePath, string ignoreDirectory)
        {
            this.ignoreDirectory = string.Format("/{0}/", ignoreDirectory);
            Serve(relativePath);
        }
        
        public void Serve(string relativePath, int tcpPort)
        {
            Serve(relativePath, tcpPort, tcpPort);
        }
        
        /// <summary>
        /// Each port from firstTcpPort to lastTcpPort is tried in turn; an HttpListenerException
        /// from Start moves on to the next port.
        /// </summary>
        public void Serve(string relativePath, int firstTcpPort, int lastTcpPort)
        {
            rootPath = GetRootPath(relativePath);
            Port = firstTcpPort;
            while (Port <= lastTcpPort)
            {
                try
                {
                    listener = CreateListener(scheme, host, Port);
                    listener.Start();
                    LogLine(string.Format("HttpServer: listening on {0} => {1}", listener.Prefixes.First(), rootPath));
                }
                catch (HttpListenerException)
                {
                    Port++;
                    continue;
                }
                break;
            }
            // stopSignal is reset before Listen is queued, so a server that was stopped can be
            // served again. Serve then blocks on ready until the Listen thread has started.
            stopSignal = false;
            ready = new AutoResetEvent(false);
            ThreadPool.QueueUserWorkItem(new WaitCallback(Listen), listener);
            ready.WaitOne();
        }

        public static HttpListener CreateListener(string scheme, string host, int port)
        {
            string prefix = string.Format("{0}://{1}:{2}/", scheme, host, port);
            return new HttpListener { IgnoreWriteExceptions = true, Prefixes = { prefix } };
        }

        /// <summary>
        /// This only sets the flag. The accept loop sees it after GetContext returns, that is, when
        /// the next request arrives, and then closes the listener without serving that request.
        /// </summary>
        public void Stop()
        {
            stopSignal = true;
        }

        /// <summary>
        /// Abort makes a pending GetContext throw. Listen then finds IsListening false and leaves
        /// its loop.
        /// </summary>
        public void Dispose()
        {
            listener.Abort();
        }
        
        /// <summary>
        /// Runs on a pool thread and accepts contexts one at a time. Each context is queued to
        /// ProcessRequest, so a long download does not hold up accepting.
        /// </summary>
        private void Listen(object listenerObj)
        {
            HttpListener listener = (HttpListener)listenerObj;
            ready.Set();
            while (!stopSignal)
            {
                try
                {
                    HttpListenerContext request = listener.GetContext();
                    if (stopSignal)
                    {
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessRequest), request);
                }
                catch (Exception e)
                {
                    LogLine(e.Message);
                    // Errors are logged, and the loop keeps accepting as long as the listener
                    // still reports that it is listening.
                    if (!listener.IsListening)
                    {
                        break;
                    }
                }
            }
            listener.Close();
            listener = null;
        }
        
        /// <summary>
        /// The checks run in a fixed order, and each one that fails ends the request with its own
        /// status: under rootPath, directory redirect, extension whitelist, file existence, then
        /// If-Modified-Since. Only after all of them pass is a body written.
        /// </summary>
        private void ProcessRequest(object requestObj)
        {
            string requestPath = string.Empty;
            try
            {
                var context = (HttpListenerContext)requestObj;
                var request = context.Request;
                var response = context.Response;
                requestPath = Uri.UnescapeDataString(request.Url.AbsolutePath);
                string requestRange = request.Headers["Range"];
                string requestIfModifiedSince = request.Headers["If-Modified-Since"];
                    
                // NOTE: Due to issues with Locator not being able to handle 
                //       directories off the root, we must ignore the first 
                //       directory when processing a request, and append it 
                //       to all URLs that get generated from the SDK.
                if (!string.IsNullOrEmpty(ignoreDirectory) && requestPath.StartsWith(ignoreDirectory))
                {
                    // With ignoreDirectory "/WebPreview/" (length 12), "/WebPreview/css/a.css"
                    // becomes "/css/a.css". Cutting at Length - 1 keeps the leading slash, which
                    // GetLocalPath expects to drop.
                    requestPath = requestPath.Substring(ignoreDirectory.Length - 1);
                }
                var localPath = GetLocalPath(requestPath);
                
                // GetLocalPath resolves ".." segments with GetFullPath, so a path that climbs
                // above rootPath no longer starts with it and gets 404.
                if (!PathIsChildOf(localPath, rootPath))
                {
                    var statusCode = ServeNotFound(response);
                    LogResponse(requestPath, statusCode);
                    return;
                }
                
                // Redirecting "/docs" to "/docs/" lets relative links inside that directory's
                // index.html resolve beneath it.
                if (PathIsDirectory(localPath) && !requestPath.EndsWith("/"))
                {
                    var statusCode = ServeRedirect(response, requestPath + "/");
                    LogResponse(requestPath, statusCode);
                    return;
                }
                
                // An unknown or missing extension yields null, and ContentTypeMayBeServed rejects
                // null.
                var contentType = GetContentType(localPath);
                if (!ContentTypeMayBeServed(contentType))
                {
                    var statusCode = ServeNotFound(response);
                    LogResponse(requestPath, statusCode);
                    return;
                }

                if (!File.Exists(localPath))
                {
                    var statusCode = ServeNotFound(response);
                    LogResponse(requestPath, statusCode);
                    return;
                }
                
                if (FileNotModifiedSince(localPath, requestIfModifiedSince))
                {
                    var statusCode = ServeNotModified(response);
                    LogResponse(requestPath, statusCode);
                    return;
                }
                
                response.StatusCode = (int)HttpStatusCode.OK;
                response.ContentType = contentType;
                response.AddHeader("Content-Type", contentType);
                WriteCacheControl(response, localPath, contentType);
                using (var fileStream = new FileStream(localPath, FileMode.Open, FileAccess.Read))
                {
                    // An explicit Range header takes precedence. Audio without one is sent whole
                    // but chunked, with Accept-Ranges, so the client learns it may seek. Anything
                    // else is sent with a Content-Length.
                    if (!string.IsNullOrEmpty(requestRange))
                    {
                        ServeContentRange(response, requestRange, fileStream, response.OutputStream);
                    }
                    else if (ContentTypeAcceptsRanges(response.ContentType))
                    {
                        ServeInitialContentRange(response, fileStream, response.OutputStream);
                    }
                    else if (ContentTypeShouldBeCompressed(contentType))
                    {
                        ServeCompressedContent(response, fileStream, response.OutputStream);
                    }
                    else
                    {
                        ServeBinaryContent(response, fileStream, response.OutputStream);
                    }
                }
                response.OutputStream.Close();
                LogResponse(requestPath, response.StatusCode);
            }
            catch (Exception e)
            {
                // Failures are only logged; this includes a Range or If-Modified-Since value that
                // cannot be parsed.
                LogError(requestPath, e.Message);
            }
        }
        
        /// <summary>
        /// Path.Combine returns relativePath unchanged when it is rooted, so a rooted directory
        /// passed by Initialize is used as it is.
        /// </summary>
        private string GetRootPath(string relativePath)
        {
            var currentDir = Directory.GetCurrentDirectory();
            var path = Path.Combine(currentDir, relativePath);
            return Path.GetFullPath(path);
        }
        
        /// <summary>
        /// Drops the leading slash and appends index.html for the root or any path ending in "/".
        /// For example, "/" gives rootPath/index.html and "/docs/" gives rootPath/docs/index.html.
        /// </summary>
        private string GetLocalPath(string requestPath)
        {
            var filePath = requestPath.Substring(1);
            if (string.Empty == filePath || filePath.EndsWith("/"))
            {
                filePath = Path.Combine(filePath, defaultFile);
            }
            var localPath = Path.GetFullPath(Path.Combine(rootPath, filePath));
            return localPath;
        }
        
        private static string GetContentType(string filePath)
        {
            string contentType = null;
            var extension = Path.GetExtension(filePath);
            if (!string.IsNullOrEmpty(extension))
            {
                contentTypeMap.TryGetValue(extension, out contentType);
            }
            return contentType;
        }

        private static bool ContentTypeMayBeServed(string contentType)
        {
            return contentTypeMap.ContainsValue(contentType);
        }

        private static bool ContentTypeAcceptsRanges(string contentType)
        {
            return contentType.StartsWith("audio/");
        }
        
        private static bool ContentTypeShouldBeCompressed(string contentType)
        {
            return false;
        }
        
        /// <summary>
        /// Truncates to whole seconds because HTTP dates carry no fractions. Without this, a file
        /// written at 10:00:00.5 would look newer than an If-Modified-Since of 10:00:00.
        /// </summary>
        private static DateTime GetFileModifiedTime(string localPath)
        {
            var file = new FileInfo(localPath);
            var timestamp = file.LastWriteTimeUtc;
            return new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second, DateTimeKind.Utc);
        }

        /// <summary>
        /// Returns true when the client's date is at or after the file's truncated modified time,
        /// which ProcessRequest answers with 304. A missing header gives false.
        /// </summary>
        private static bool FileNotModifiedSince(string localPath, string requestIfModifiedSince)
        {
            if (string.IsNullOrEmpty(requestIfModifiedSince))
            {
                return false;
            }
            // DateTime.Parse reads a date marked GMT as local time, and ToUniversalTime converts
            // it back so it can be compared with the UTC file time.
            DateTime since = DateTime.Parse(requestIfModifiedSince);
            DateTime sinceUtc = since.ToUniversalTime();
            DateTime modifiedUtc = GetFileModifiedTime(localPath);
            int result = DateTime.Compare(sinceUtc, modifiedUtc);
            return result >= 0;
        }
        
        private static bool PathIsDirectory(string path)
        {
            return Directory.Exists(path);
        }
        
        private static bool PathIsChildOf(string child, string parent)
        {
            return child.StartsWith(parent);
        }

        /// <summary>
        /// Last-Modified is written in "R" (RFC 1123) form from the same truncated UTC time that
        /// FileNotModifiedSince compares against. Audio gets no Cache-Control header.
        /// </summary>
        private static void WriteCacheControl(HttpListenerResponse response, string localPath, string contentType)
        {
            var modifiedUtc = GetFileModifiedTime(localPath);
            var timestamp = modifiedUtc.ToString("R");
            response.AddHeader("Last-Modified", timestamp);
            if (!ContentTypeAcceptsRanges(contentType))
            {
                response.AddHeader("Cache-Control", "public, max-age=0");
            }
        }

        /// <summary>
        /// Each status helper sends an empty body, closes the output stream to finish the response,
        /// and returns the status so the caller can log it.
        /// </summary>
        private static int ServeNotFound(HttpListenerResponse response)
        {
            response.StatusCode = (int)HttpStatusCode.NotFound;
            response.AddHeader("Cache-Control", "no-cache");
            response.ContentLength64 = 0;
            response.OutputStream.Close();
            return response.StatusCode;
        }
        
        private static int ServeNotModified(HttpListenerResponse response)
        {
            response.StatusCode = (int)HttpStatusCode.NotModified;
            response.AddHeader("Cache-Control", "public, max-age=0");
            response.ContentLength64 = 0;
            response.OutputStream.Close();
            return response.StatusCode;
        }
        
        private static int ServeRedirect(HttpListenerResponse response, string path)
        {
            response.StatusCode = (int)HttpStatusCode.SeeOther;
            response.AddHeader("Location", path);
            response.AddHeader("Cache-Control", "no-cache");
            response.ContentLength64 = 0;
            response.OutputStream.Close();
            return response.StatusCode;
        }
        
        private static void ServeBinaryContent(HttpListenerResponse response, Stream inStream, Stream outStream)
        {
            response.ContentLength64 = inStream.Length;
            PipeStream(inStream, outStream);
        }

        private static void ServeChunkedContent(HttpListenerResponse response, Stream inStream, Stream outStream)
        {
            response.SendChunked = true;
            PipeStream(inStream, outStream);
        }
        
        private static void ServeCompressedContent(HttpListenerResponse response, Stream inStream, Stream outStream)
        {
            response.AddHeader("Content-Encoding", "gzip");
            using (var compressedStream = new GZipStream(outStream, CompressionMode.Compress, true))
            {
                ServeChunkedContent(response, inStream, compressedStream);
            }
        }
        
        /// <summary>
        /// Sends the whole file chunked and advertises byte ranges, so the client can follow up
        /// with Range requests.
        /// </summary>
        private static void ServeInitialContentRange(HttpListenerResponse response, Stream inStream, Stream outStream)
        {
            response.AddHeader("Accept-Ranges", "bytes");
            ServeChunkedContent(response, inStream, outStream);
        }

        private static void ServeContentRange(HttpListenerResponse response, string requestRange, Stream inStream, Stream outStream)
        {
            // Accepts "bytes=start-end" or "bytes=start-". A suffix form such as "bytes=-500" does
            // not match and throws. On a 1000-byte file, "bytes=100-199" gives start 100,
            // lastIndex 199, length 200, computedLength 100 and Content-Range "bytes
            // 100-199/1000", while "bytes=500-" gives lastIndex 999 and 500 bytes.
            var match = Regex.Match(requestRange, @"bytes.(\d+).(\d+)?");
            if (!match.Success)
            {
                throw new FormatException("Unsupported Range header");
            }
            var indexStr = match.Groups[1].Value;
            var lastIndexStr = match.Groups[2].Value;
            long startIndex = long.Parse(indexStr);
            long length = inStream.Length;
            long lastIndex = length - 1;
            if (!string.IsNullOrEmpty(lastIndexStr))
            {
                lastIndex = long.Parse(lastIndexStr);
                length = (lastIndex + 1);
            }
            // Clamping to the file length keeps the Seek and the byte count inside the file when
            // the request asks for bytes past its end.
            startIndex = Math.Min(startIndex, inStream.Length);
            length = Math.Min(length, inStream.Length);
            long computedLength = length - startIndex;

            response.StatusCode = (int)HttpStatusCode.PartialContent;
            response.SendChunked = true;
            response.AddHeader("Accept-Ranges", "bytes");
            response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", startIndex, lastIndex, inStream.Length));
            PipeStreamRange(inStream, outStream, startIndex, computedLength);
        }
        
        private static void PipeStream(Stream inStream, Stream outStream)
        {
            int bytesRead = 0;
            byte[] buffer = new byte[chunkBufferSize];
            while ((bytesRead = inStream.Read(buffer, 0, chunkBufferSize)) != 0)
            {
                outStream.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// The final read can overshoot the range, so only the remainder of that read is written.
        /// With length 10000 and an 8192-byte buffer, the first read writes 8192 bytes; the second
        /// brings bytesTotal to 16384 and writes the remaining 1808.
        /// </summary>
        private static void PipeStreamRange(Stream inStream, Stream outStream, long startIndex, long length)
        {
            int bytesRead = 0;
            long bytesTotal = 0;
            // A length of zero gives a zero-size buffer, so Read returns 0 at once and nothing is
            // written.
            int bufferSize = (int)Math.Min(length, rangeBufferSize);
            byte[] buffer = new byte[bufferSize];

            inStream.Seek(startIndex, SeekOrigin.Begin);
            while ((bytesRead = inStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                bytesTotal += bytesRead;
                if (bytesTotal <= length)
                {
                    outStream.Write(buffer, 0, bytesRead);
                }
                else
                {
                    // If this is the last part of the range, avoid writing more than length bytes
                    int remaining = (int)(length - (bytesTotal - bytesRead));
                    if (remaining > 0)
                    {
                        outStream.Write(buffer, 0, remaining);
                    }
                    break;
                }
            }
        }
        
        private void LogResponse(string requestPath, int statusCode)
        {
            // The timestamp is local time in yyyyMMddTHHmmss form, followed by the method, the
            // status and the path.
            LogLine(string.Format("{0:yyyyMMddTHHmmss} GET {1} {2}", DateTime.Now, statusCode, requestPath));
        }
        
        private void LogError(string requestPath, string exceptionMessage)
        {
            LogLine(string.Format("{0:yyyyMMddTHHmmss} ERROR: {1} ({2})", DateTime.Now, exceptionMessage, requestPath));
        }

        private void LogLine(string line)
        {
            // When Log is null, every log line is silently dropped.
            if (Log != null)
            {
                Log.WriteLine(line);
            }
        }
    }
}
