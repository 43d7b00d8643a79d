/*
 * Watches the top-level .xml files of one directory and turns each Changed, Created or Deleted
 * event into an entry on JobDefinitionChangeSet, which JobScheduler drains on its timer. Run only
 * configures and enables the FileSystemWatcher and then returns at once. The events are raised on
 * other threads. Each handler logs the path and calls PushChange, which holds the change-queue
 * mutex only while it enqueues.
 */
using System;
using System.IO;
using System.Diagnostics;

using Welsavex.Autobahn.Service.States;

namespace Welsavex.Autobahn.Service.Threads
{
public class JobDefinitionWatcherThreadMethod
{
  public JobDefinitionWatcherThreadMethod(string directory)
    {
      mDirectory = directory;
    }

    public void Run()
    {
      FileSystemWatcher watcher = new FileSystemWatcher();
      // The static field keeps a reference to the watcher after Run returns, since the local
      // variable goes out of scope while events must keep arriving.
      mWatcher = watcher;
      watcher.Path = mDirectory;
      watcher.IncludeSubdirectories = false;
      watcher.Filter = "*.xml";
      watcher.Changed += new FileSystemEventHandler(watcher_Changed);
      watcher.Created += new FileSystemEventHandler(watcher_Created);
      watcher.Deleted += new FileSystemEventHandler(watcher_Deleted);
      watcher.EnableRaisingEvents = true;
      Console.WriteLine("[State]");
      Console.WriteLine("\tFile system watcher started.");
    }

    private void watcher_Changed(object sender, FileSystemEventArgs e)
    {
      Console.WriteLine("[JobDefinitionWatcherThreadMethod]File changed under directory "
        + mDirectory + ". File path:" + e.FullPath);
      PushChange(e);
    }

    private void watcher_Created(object sender, FileSystemEventArgs e)
    {
      Console.WriteLine("[JobDefinitionWatcherThreadMethod]File created under directory "
        + mDirectory + ". File path:" + e.FullPath);
      PushChange(e);
    }

    private void watcher_Deleted(object sender, FileSystemEventArgs e)
    {
      Console.WriteLine("[JobDefinitionWatcherThreadMethod]File deleted under directory "
        + mDirectory + ". File path:" + e.FullPath);
      PushChange(e);
    }

    void PushChange(FileSystemEventArgs args)
    {
      string strException = String.Empty;
      bool bOK = JobDefinitionChangeSet.Lock();
      // If the lock cannot be taken, the event is logged and dropped, so that file change never
      // reaches the scheduler.
      if (false == bOK)
      {
        strException = "[JobDefinitionChangeSet]JobDefinitionChangeSet.Lock failed in " +
          "JobDefinitionWatcherThreadMethod.PushChange.";
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            AutobahnService.SERVICE_NAME,
            strException,
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        Console.Error.WriteLine(strException);

        return;
      }
      JobDefinitionChangeSet.PushChange(args);
      // A false result from Unlock is only logged, because the change is already queued by then.
      bOK = JobDefinitionChangeSet.Unlock();
      if (false == bOK)
      {
        strException = "[JobDefinitionChangeSet]JobDefinitionChangeSet.Unlock failed in " +
          "JobDefinitionWatcherThreadMethod.PushChange.";
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            AutobahnService.SERVICE_NAME,
            strException,
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        Console.Error.WriteLine(strException);
      }
    }

  string mDirectory = string.Empty;
  static FileSystemWatcher mWatcher = null;

}   
}
