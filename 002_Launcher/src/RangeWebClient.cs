/*
 * Web client that adds an HTTP Range header from From and To and sets five-second timeouts on each
 * request.
 */
using System.Net;

namespace Launcher
{
    internal class RangeWebClient : WebClient
    {
        public long? From { get; set; }
        public long? To { get; set; }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            HttpWebRequest currentRequest = (HttpWebRequest)base.GetWebRequest(address);

            // From alone requests from that offset to the end; To alone adds no range.
            if (this.From != null && this.To != null)
            {
                currentRequest.AddRange((long)this.From, (long)this.To);
            }
            else if (this.From != null)
            {
                currentRequest.AddRange((long)this.From);
            }
            currentRequest.ReadWriteTimeout = 5000;
            currentRequest.Timeout = 5000;
            return currentRequest;
        }
    }
}
