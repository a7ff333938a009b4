/*
 * Downloads a queued set of files over HTTP and reports progress through ProgressChanged. Execute
 * first drains the queue and sends HEAD requests, up to eight at a time, to learn each file's size
 * and whether the server accepts byte ranges, adding the sizes to _totalBytesToDownload. It then
 * starts one task per file, or one per 1 MiB segment of a larger rangeable file, limited to the
 * default connection limit. Each task runs DownloadFile, which resumes from a partial file and
 * adds to the shared _totalBytesDownloaded counter. Segment files are then joined in order into
 * the target path, and an analytics event records bytes and rate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Launcher
{
    internal class BulkDownloader
    {
        /// <summary>
        /// progressText is null when only the fraction changes; a non-null text starts a new phase
        /// and comes with a progress of 0.
        /// </summary>
        public delegate void ProgressEvent(string progressText, double progress);

        /// <summary>
        /// Work record for one file: Add fills url and path, the HEAD phase sets size and
        /// canBeSegmented, and segmenting sets numSegments.
        /// </summary>
        private class Info
        {
            public string url;
            public string path;
            /// <summary>
            /// Replaced by the HEAD phase's parse of Content-Length, which sets it to 0 when the
            /// header is missing or unparsable.
            /// </summary>
            public long size;
            /// <summary>
            /// True only when the HEAD response has Accept-Ranges equal to "bytes".
            /// </summary>
            public bool canBeSegmented;
            /// <summary>
            /// Count of segment files path.1 to path.N, used later to join them; stays 0 for files
            /// downloaded whole.
            /// </summary>
            public int numSegments;
        }

        /// <summary>
        /// Execute empties this queue, so FileCount drops to 0 once a run starts.
        /// </summary>
        private ConcurrentQueue<Info> _downloadQueue = new ConcurrentQueue<Info>();
        public int FileCount => _downloadQueue.Count;
        public void Add(string url, string path, long size = 0)
        {
            _downloadQueue.Enqueue(new Info {url = url, path = path, size = size});
        }

        public event ProgressEvent ProgressChanged;

        private void RaiseProgressChanged(string progressText, double progress)
        {
            ProgressChanged?.Invoke(progressText, progress);
        }

        /// <summary>
        /// Files that accept ranges and are longer than this many bytes are split into segments of
        /// at most this length.
        /// </summary>
        const long MaxSegmentLength = 1048576;
        /// <summary>
        /// Shared by all concurrent download tasks, so it is only changed through Interlocked;
        /// progress is this over _totalBytesToDownload.
        /// </summary>
        long _totalBytesDownloaded;
        /// <summary>
        /// Sum of Content-Length values from the HEAD phase, plus the bytes read for any file whose
        /// size was unknown.
        /// </summary>
        long _totalBytesToDownload;

        /// <summary>
        /// Writes bytes rangeStart through rangeEnd of url to path, reusing a partial file and
        /// retrying through Utility.RetryWebRequest; segments pass an inclusive end, whole files
        /// pass 0 and the size.
        /// </summary>
        private async Task DownloadFile(string url, string path, long rangeStart, long rangeEnd)
        {
            var client = new RangeWebClient();
            client.From = rangeStart;
            client.To = rangeEnd;
            long totalBytesReceived = 0;
            long totalBytesToDownload = rangeEnd - rangeStart;
            // A file served without a Content-Length has size 0: it is read whole, to the end of
            // the stream, and its bytes are counted once they are in.
            bool sizeUnknown = rangeEnd <= 0;
            if (sizeUnknown)
                client.To = null;

            // A directory at the target path is removed so the file can be opened there.
            if (Directory.Exists(path))
                Directory.Delete(path, true);

            using (FileStream fileStream = File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
            {
                // The resume rule below also depends on this size: that many bytes at the end of a
                // partial file are written again.
                const int controlBufferSize = 16384;

                byte[] downloadBuffer = new byte[controlBufferSize];

                if (sizeUnknown)
                    fileStream.SetLength(0);
                // Skip ahead in the download if we have a partial file
                else if (fileStream.Length > downloadBuffer.Length)
                {
                    // Example: a 50000 byte partial file with this 16384 byte buffer gives 33616,
                    // so writing and the range request restart there and the last 16384 bytes are
                    // written again.
                    totalBytesReceived = fileStream.Length - downloadBuffer.Length;
                    fileStream.Seek(totalBytesReceived, SeekOrigin.Begin);
                    var bytesDownloaded = Interlocked.Add(ref _totalBytesDownloaded, totalBytesReceived);
                    RaiseProgressChanged(null, (double)bytesDownloaded / _totalBytesToDownload);
                }

                // totalBytesReceived is captured by this lambda, so each retry resumes from the
                // byte count reached before the failure.
                await Utility.RetryWebRequest(async () =>
                {
                    // One pass normally reads the whole range; the loop asks again when a stream
                    // ends early.
                    while (sizeUnknown || totalBytesReceived < totalBytesToDownload)
                    {
                        // Web server will return the remaining bytes so long as the from is before the end
                        // Append the filestream position to our start position to pick up where we left off if we're resuming after a failure
                        client.From = rangeStart + totalBytesReceived;

                        // OpenReadTaskAsync returns an stream that only contain what was specified by From and To
                        using (Stream streamFromWeb = await client.OpenReadTaskAsync(url).ConfigureAwait(false))
                        {
                            // A server that ignores the range sends the whole file, so writing restarts at the beginning.
                            if (totalBytesReceived > 0 && client.ResponseHeaders?["Content-Range"] == null)
                            {
                                // The bytes already counted for this file are taken back out of
                                // the shared counter so the totals can still match.
                                fileStream.Seek(0, SeekOrigin.Begin);
                                Interlocked.Add(ref _totalBytesDownloaded, -totalBytesReceived);
                                totalBytesReceived = 0;
                            }
                            while (true)
                            {
                                int byteSize = await streamFromWeb.ReadAsync(downloadBuffer, 0, downloadBuffer.Length).ConfigureAwait(false);
                                if (byteSize == 0)
                                    break;
                                await fileStream.WriteAsync(downloadBuffer, 0, byteSize).ConfigureAwait(false);
                                // Flushing each buffer keeps the file length on disk close to what
                                // was received, which the resume step relies on after a failure.
                                await fileStream.FlushAsync().ConfigureAwait(false);
                                totalBytesReceived += byteSize;
                                var bytesDownloaded = Interlocked.Add(ref _totalBytesDownloaded, byteSize);
                                RaiseProgressChanged(null, (double)bytesDownloaded / _totalBytesToDownload);
                            }
                        }
                        if (sizeUnknown)
                        {
                            // With no known size, the bytes read are added to the expected total
                            // so the final comparison in Execute balances, and the loop ends after
                            // one full read.
                            Interlocked.Add(ref _totalBytesToDownload, totalBytesReceived);
                            break;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns true when nothing is queued; returns false when headers, downloaded bytes or
        /// joined segment bytes fall short of their expected counts.
        /// </summary>
        public async Task<bool> Execute()
        {
            if (_downloadQueue.IsEmpty)
                return true;
            
            bool success = true;

            var startTime = DateTime.Now;

            // Build a list of the work to do
            List<Info> filesToDownload = null;
            try
            {
                filesToDownload = new List<Info>();
                Info queuedInfo;
                // Draining into a list lets the later phases walk the same files more than once.
                while (_downloadQueue.TryDequeue(out queuedInfo))
                {
                    filesToDownload.Add(queuedInfo);
                }
                RaiseProgressChanged("Collecting file data...", 0);

                // Collect file sizes if we don't know them yet
                var tasks = new List<Task>();
                int fileHeadersReceived = 0;

                // At most eight HEAD requests run at once.
                using (var semaphore = new SemaphoreSlim(8))
                {
                    foreach (Info info in filesToDownload)
                    {
                        tasks.Add(Task.Run(async () =>
                        {
                            await semaphore.WaitAsync();

                            try
                            {
                                await Utility.RetryWebRequest(async () =>
                                {
                                    var webRequest = WebRequest.Create(info.url);
                                    webRequest.Method = "HEAD";
                                    using (var response = await webRequest.GetResponseAsync().ConfigureAwait(false))
                                    {
                                        if (response.Headers["Accept-Ranges"] == "bytes")
                                        {
                                            info.canBeSegmented = true;
                                        }
                                        // A missing or unparsable Content-Length leaves size at 0,
                                        // so the file is never segmented and is read whole.
                                        Int64.TryParse(response.Headers.Get("Content-Length"), out info.size);
                                        // Added atomically because these header tasks run in
                                        // parallel.
                                        Interlocked.Add(ref _totalBytesToDownload, info.size);

                                        var headersReceived = Interlocked.Increment(ref fileHeadersReceived);
                                        // During this phase progress is the fraction of files
                                        // whose headers have arrived.
                                        RaiseProgressChanged(null, (double)headersReceived / filesToDownload.Count);
                                    }
                                });
                            }
                            catch (Exception e)
                            {
                                Analytics.ReportException("collect-file-data", e);
                                // The exception is reported and then passed on, so Task.WhenAll
                                // below throws it out of Execute after the finally block runs.
                                throw;
                            }
                            finally
                            {
                                semaphore.Release();
                            }
                        })); 
                    }

                    // Wait for all the file sizes
                    await Task.WhenAll(tasks);
                    tasks.Clear();
                }

                Console.WriteLine("Took {0} seconds to query files.", (DateTime.Now - startTime).TotalSeconds);

                if (fileHeadersReceived != filesToDownload.Count)
                {
                    success = false;
                }

                // Create worker task for each file
                // We have to create the directory ahead of time
                // since we can't guarantee the order of the work.

                double segmentedBytes = 0;

                // Download tasks are limited to the process's default HTTP connection limit.
                using (var semaphore = new SemaphoreSlim(ServicePointManager.DefaultConnectionLimit))
                {
                    try
                    {
                        RaiseProgressChanged("Downloading files...", 0);

                        foreach (var info in filesToDownload)
                        {
                            // Parent directories are made here, before any task starts, because
                            // the tasks run in no fixed order.
                            Directory.CreateDirectory(Path.GetDirectoryName(info.path));
                            // Example: a 2621440 byte file gives three segments, bytes 0 to
                            // 1048575, 1048576 to 2097151 and 2097152 to 2621439, written to
                            // path.1, path.2 and path.3.
                            if (info.canBeSegmented && info.size > MaxSegmentLength)
                            {
                                for (long index = 0; index < info.size; index += MaxSegmentLength)
                                {
                                    info.numSegments++;
                                }
                                long numSegments = 0;
                                var segmentSizeRemaining = info.size;
                                while (segmentSizeRemaining > 0)
                                {
                                    var segmentStart = numSegments * MaxSegmentLength;
                                    var segmentLength = Math.Min(segmentSizeRemaining, MaxSegmentLength);
                                    var segmentEnd = segmentStart + segmentLength;
                                    // segmentedBytes totals the bytes that must later be copied in
                                    // the join phase, which measures its progress against it.
                                    segmentedBytes += segmentLength;
                                    segmentSizeRemaining -= segmentLength;
                                    numSegments++;
                                    // Segment numbers start at 1 because numSegments is
                                    // incremented first; the join loop counts from 1 to match.
                                    var segmentPath = info.path + "." + numSegments;
                                    tasks.Add(Task.Run(async () =>
                                    {
                                        await semaphore.WaitAsync();
                                        try { await DownloadFile(info.url, segmentPath, segmentStart, segmentEnd - 1); }
                                        finally { semaphore.Release(); }
                                    }));
                                }
                            }
                            else
                            {
                                tasks.Add(Task.Run(async () =>
                                {
                                    await semaphore.WaitAsync();
                                    // A size of 0 reaches DownloadFile as rangeEnd 0, which makes
                                    // it read the file whole to the end of the stream.
                                    try { await DownloadFile(info.url, info.path, 0, info.size); }
                                    finally { semaphore.Release(); }
                                }));
                            }
                        }

                        // Wait for all the bytes
                        await Task.WhenAll(tasks);
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }
                
                // Any shortfall in bytes, including a file that failed to download, marks the run
                // as failed.
                if (_totalBytesDownloaded != _totalBytesToDownload)
                {
                    success = false;
                }

                // Combine file segments
                if (segmentedBytes > 0)
                {
                    // Segment files are copied through this 128 KiB buffer.
                    byte[] buffer = new byte[128 * 1024];

                    RaiseProgressChanged("Finalizing download...", 0);

                    double bytesCombined = 0;
                    
                    foreach (var info in filesToDownload)
                    {
                        if (info.numSegments > 0)
                        {
                            // A directory at the target path is removed so File.Create can make
                            // the joined file.
                            if (Directory.Exists(info.path))
                                Directory.Delete(info.path, true);

                            using (var output = File.Create(info.path))
                            {
                                // Segments are appended in index order, which matches their byte
                                // ranges, so the output is the file in sequence.
                                for (int index = 1; index <= info.numSegments; index++)
                                {
                                    var srcpath = info.path + "." + index;
                                    try
                                    {
                                        using (var input = File.OpenRead(srcpath))
                                        {
                                            int nread;
                                            while ((nread = input.Read(buffer, 0, buffer.Length)) > 0)
                                            {
                                                output.Write(buffer, 0, nread);
                                                bytesCombined += nread;
                                                RaiseProgressChanged(null, bytesCombined / segmentedBytes);
                                            }
                                        }
                                        // Each segment file is deleted only after all of it has
                                        // been copied.
                                        File.Delete(srcpath);
                                    }
                                    catch (Exception e)
                                    {
                                        // A failed segment is reported and skipped; its bytes are
                                        // then missing from bytesCombined, which fails the check
                                        // below.
                                        Analytics.ReportException("combine-segments", e);
                                    }
                                }
                            }
                        }
                    }

                    if (bytesCombined != segmentedBytes)
                    {
                        success = false;
                    }
                }
            }
            finally
            {
                // Report performance GA event
                var elapsedTimeInSeconds = (DateTime.Now - startTime).TotalSeconds;
                long bytesPerSecond = 0;
                // The guard avoids dividing by zero when the run took no measurable time.
                if (elapsedTimeInSeconds > 0)
                    bytesPerSecond = (long)(_totalBytesDownloaded / elapsedTimeInSeconds);
                // Sent from the finally block, so it is recorded even when Execute throws.
                Analytics.Event(new
                {
                    eventCategory = "bulk-download",
                    bytes = _totalBytesDownloaded,
                    totalBytes = _totalBytesToDownload,
                    timeMS = (int)(DateTime.Now - startTime).TotalMilliseconds,
                    bytesPerSecond = bytesPerSecond
                });
            }
            return success;
        }
    }
}
