// Stand-in for the analytics service, which is not part of this program: each event or exception
// is written as one line to the console.
using System;
using System.Linq;

namespace Launcher
{
    internal static class Analytics
    {
        public static void Event(object fields)
        {
            Console.WriteLine("analytics: " + string.Join(" ", fields.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(fields))));
        }

        public static void ReportException(string where, Exception e)
        {
            Console.WriteLine("analytics: exception {0}: {1}", where, e.Message);
        }
    }
}
