/*
 * Singleton that records the managed heap size at Start. From End, it reports the change to the
 * console one second later on a background worker, labelled with the name given to Start.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace DrataZo.Utility
{
    internal class MemoryCapture
    {
        private static MemoryCapture s_instance = new MemoryCapture();

        private long start;
        private long end;
        private Process proc;
        private string method;

        public static MemoryCapture Instance
        {
            get { return s_instance; }
        }

        private MemoryCapture()
        {
            proc = Process.GetCurrentProcess();
        }

        public void Start(string m = "MemoryCapture")
        {
            method = m;
            // Passing false reads the current total without forcing a collection first.
            start = GC.GetTotalMemory(false);
        }

        // measures again after a second and writes the difference to the console
        public void End()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                // The delay runs off the caller's thread, and a Start call during it changes the
                // start value and label this report prints. Output looks like "Load - Start:1000
                // End:1500  Difference:500".
                Thread.Sleep(TimeSpan.FromSeconds(1));
                end = GC.GetTotalMemory(false);
                Console.Write("\n{3} - Start:{0}  End:{1}  Difference:{2}\n", start, end, end - start, method);
            };
            worker.RunWorkerAsync();
        }
    }
}
