/*
 * Adds Forget, which takes a task and does nothing with it.
 */
using System.Threading.Tasks;

namespace DrataZo
{
    public static class TaskExtensions
    {
        public static void Forget(this Task task)
        {
        }
    }
}
