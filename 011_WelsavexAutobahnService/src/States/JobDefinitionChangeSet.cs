/*
 * Holds a first-in, first-out queue of file-system events behind a mutex named after the class.
 * The watcher's PushChange enqueues under Lock, and JobScheduler.Schedule peeks and dequeues under
 * Lock on each tick.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Welsavex.Autobahn.Service.States
{
  public class JobDefinitionChangeSet
  {
    public static void PushChange(FileSystemEventArgs change)
    {
      mChanges.Enqueue(change);
    }

    public static int Count()
    {
      return mChanges.Count;
    }

    public static void PopFrontChange()
    {
      mChanges.Dequeue();
    }

    public static FileSystemEventArgs GetFrontChange()
    {
      // Queue.Peek throws InvalidOperationException on an empty queue, so check Count first while
      // holding Lock.
      return (FileSystemEventArgs)mChanges.Peek();

    }
    public static bool Lock()
    {
      return mMutex.WaitOne();
    }

    public static bool Unlock()
    {
      mMutex.ReleaseMutex();
      return true;
    }

    private static System.Collections.Queue mChanges = null;
    private static System.Threading.Mutex mMutex = null;

    static JobDefinitionChangeSet()
    {
      mChanges = new Queue();
      Debug.Assert(false == (null == mChanges));

      bool createdNew = false;
      mMutex = new Mutex(false, typeof(JobDefinitionChangeSet).Name, out createdNew);
      Debug.Assert(null != mMutex);
    }
  }
}
