/*
 * Runs on each timer tick. It takes the change-queue mutex and then the job-definition mutex,
 * applies queued file events to the definition set, and then starts a new thread for each
 * Continuous or OncePerDay definition that is due. It releases both mutexes in the reverse order.
 * Changes are applied before the schedule check, so a tick already sees edited, created or deleted
 * files. The watcher's PushChange waits on the same change-queue mutex while a tick holds it.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Threading;
using System.IO;

using Welsavex.Autobahn.JobDefinition;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Service.Threads;
using Welsavex.Autobahn.Service.States;
using Welsavex.Autobahn.IO;

namespace Welsavex.Autobahn.Service
{
  /// <summary>
  /// This timer elapsed event checks job definition changes raised by 
  /// the JobDefinitionWatcher thread, checks time to run for all job
  /// definitions, and starts execution threads when they are expected
  /// to run.
  /// </summary>
  public class JobScheduler
  {
    public static void Schedule(Object sender, ElapsedEventArgs e)
    {
      string strException = String.Empty;

      // Lock changeSet
      bool bOK = JobDefinitionChangeSet.Lock();
      // If the change-queue lock fails, the tick is logged and skipped, and pending changes stay
      // queued for the next tick.
      if (false == bOK)
      {
        strException = String.Format("Failed to lock data, in class {0}, in method {1}.",
          typeof(JobScheduler).FullName, "Schedule");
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
        Console.Error.WriteLine("[Error]");
        Console.Error.WriteLine("\t" + strException);

        return;
      }

      // Lock jobDefinitions
      bOK = JobDefinitionSet.Lock();
      if (false == bOK)
      {
        // The change-queue mutex is already held here, so it is released before returning;
        // otherwise the watcher's PushChange would block on it.
        JobDefinitionChangeSet.Unlock();
        strException = String.Format("Failed to lock data, in class {0}, in method {1}.",
          typeof(JobScheduler).FullName, "Schedule");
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
        Console.Error.WriteLine("[Error]");
        Console.Error.WriteLine("\t" + strException);

        return;
      }

      // Check if any change for job definition directory
      FileSystemEventArgs change = null;
      while (0 < JobDefinitionChangeSet.Count())
      {
        string jobId = String.Empty;
        // Each change is read with a peek and then dequeued, so changes are applied in arrival
        // order. The file name without extension is the job id, so C:\jobs\Nightly.xml maps to
        // Nightly.
        change = JobDefinitionChangeSet.GetFrontChange();
        JobDefinitionChangeSet.PopFrontChange();

        jobId = Path.GetFileNameWithoutExtension(change.FullPath);

        // A deletion drops the id and its definition. A change or creation reloads the file and
        // replaces or appends the entry. If a file fails to read or parse, the current entry is
        // left as it was.
        if (WatcherChangeTypes.Deleted == change.ChangeType)
        {
          JobDefinitionSet.RemoveJobDefinition(jobId);
        }
        else if (WatcherChangeTypes.Changed == change.ChangeType ||
          WatcherChangeTypes.Created == change.ChangeType)
        {
          Autobahn.Common.JobDefinition jobDef = LoadJobDefinition(change.FullPath);
          if (null != jobDef)
          {
            JobDefinitionSet.UpdateJobDefinition(
              Path.GetFileNameWithoutExtension(change.FullPath), jobDef);
          }
        }
      }

      // Check schedule type for all job definitions
      Autobahn.Common.JobDefinition currentJobDef = null;
      Thread thread = null;
      for (int i = 0; i < JobDefinitionSet.Count(); i++)
      {
        currentJobDef = JobDefinitionSet.Get(i);
        Debug.Assert(null != currentJobDef);
        // Only Continuous and OncePerDay definitions are started from the timer; other schedule
        // types are passed over here.
        if (JobScheduleTypes.Continuous == currentJobDef.ScheduleType
          || JobScheduleTypes.OncePerDay == currentJobDef.ScheduleType)
        {
          JobExecutionThreadMethod tm = new JobExecutionThreadMethod();
          // tm only answers whether the job is due. A separate instance, t, carries the definition
          // into the new thread, with RunAtOnce set to false.
          if (tm.CheckTimeToRun(currentJobDef))
          {
            JobExecutionThreadMethod t = new JobExecutionThreadMethod();
            Debug.Assert(null != t);
            t.JobDefinition = currentJobDef;
            t.RunAtOnce = false;
            // Threads are started while this tick still holds both mutexes. They are not joined,
            // so the tick does not wait for a job to finish.
            thread = new Thread(new ThreadStart(t.Run));
            Debug.Assert(null != thread);
            thread.Start();
          }
        }
      }

      // Unlock jobDefinitions
      JobDefinitionSet.Unlock();
      // Unlock changeSet
      JobDefinitionChangeSet.Unlock();
    }


    /// <summary>
    /// Load one job definition from file.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns>The loaded job definition, or null if failed.</returns>
    private static Autobahn.Common.JobDefinition LoadJobDefinition(string filePath)
    {
      // Returns null on any exception while reading, or when JobDefinition.Load reports false, so
      // the caller keeps the prior entry. Unlike the JobDefinitionSet version, failures here are
      // not written to the event log.
      AutobahnFile fileTool = null;
      Autobahn.Common.JobDefinition jobDef = null;
      string str = string.Empty;
      try
      {
        fileTool = new AutobahnFile();
        Debug.Assert(null != fileTool);
        str = fileTool.LoadTextFile("JobDefinition174", filePath);
      }
      catch (UnauthorizedAccessException)
      {
        // Do nothing
        return null;
      }
      catch (System.Exception)
      {
        // Do nothing
        return null;
      }
      jobDef = new Autobahn.Common.JobDefinition();
      Debug.Assert(null != jobDef);
      if (false == jobDef.Load(str))
      {
        return null;
      }
      return jobDef;
    }
  } // class JobScheduler
} // namespace Welsavex.Autobahn.Service
