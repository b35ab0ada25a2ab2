// Stand-in for the System.Threading.Tasks the Firebase SDK hands out: they are already finished, and ContinueWith runs the continuation at once on the caller's (main) thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public sealed class SyncTask<T> : Task<T>
    {
        public SyncTask(Func<T> work) : base(work)
        {
            RunSynchronously();
        }

        public new Task ContinueWith(Action<Task<T>> continuation)
        {
            return SyncTask.RunNow(() => continuation(this));
        }
    }

    public sealed class SyncTask : Task
    {
        public SyncTask(Action work) : base(work)
        {
            RunSynchronously();
        }

        public new Task ContinueWith(Action<Task> continuation)
        {
            return RunNow(() => continuation(this));
        }

        // Like a real continuation, a throw ends up in the returned task; it is also logged so it is not lost.
        internal static Task RunNow(Action action)
        {
            return new SyncTask(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    throw;
                }
            });
        }
    }
}
