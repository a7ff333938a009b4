// Stand-in for the analytics service, which is not part of this program: each event is written
// as one line to the trace.
using System;
using System.Diagnostics;
using System.Linq;

namespace DrataZo
{
    public static class Analytics
    {
        /// <summary>
        /// The editor's user agent, also sent to the sign-in server.
        /// </summary>
        public static string UserAgent { get; } = "DrataZo/" + typeof(Analytics).Assembly.GetName().Version + " (" + Environment.OSVersion + ")";

        /// <summary>
        /// Records one event; fields is an object whose properties are the event's fields, or null.
        /// </summary>
        public static void Event(string name, object fields = null)
        {
            var values = fields == null ? "" : " " + string.Join(" ", fields.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(fields)));
            Trace.WriteLine("analytics: " + name + values);
        }
    }
}
