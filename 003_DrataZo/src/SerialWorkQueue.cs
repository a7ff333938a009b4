/*
 * Runs queued actions one at a time, in the order they were added, on one background loop that the
 * constructor starts. AddWork enqueues before it releases the semaphore, so the semaphore's count
 * follows the number of queued actions and the loop wakes once for each.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace DrataZo {
    class SerialWorkQueue {

        private ConcurrentQueue<Action> _workQueue = new ConcurrentQueue<Action>();

        private SemaphoreSlim _workQueueSize = new SemaphoreSlim(0);

        public SerialWorkQueue() {
            Task.Run(async () => {
                while (true) {
                    await _workQueueSize.WaitAsync();
                    Action action;
                    while (!_workQueue.TryDequeue(out action));
                    try {
                        action();
                    } catch (Exception) {
                        // A failing action must not stop the loop from running later actions.
                    }
                }
            });
        }

        public void AddWork(Action action) {
            // Enqueue must come first, so that when the loop's wait returns an action is already
            // in the queue.
            _workQueue.Enqueue(action);
            _workQueueSize.Release();
        }

    }
}
