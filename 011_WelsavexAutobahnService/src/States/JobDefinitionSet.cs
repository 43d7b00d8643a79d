using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

using Welsavex.Autobahn.JobDefinition;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.IO;

namespace Welsavex.Autobahn.Service.States
{
  /// <summary>
  /// A full set of all job definitions that don't have syntax errors. Whenever a job definition file 
  /// is changed by Autobahn administrator, JobDefinitionWatcher will get the event and push a change 
  /// event to a queue. Upon JobSchduler wakes up, it locks JobDefinitionSet, checks the changes in 
  /// JobDefinitionWatcher's queue, and updates the job definitions in JobDefinitionSet. Then JobScheduler 
  /// checks all job definitions' schedule type and start time, start an execution thread for a job that 
  /// is going to run. Next, before starting the job, the JobExecutionThread locks JobDefinitionSet 
  /// again, and gets the latest definition of the job by job id, then copy the definition to local 
  /// JobDefinition object, finally executes the job. During the whole process JobDefinitionSet's 
  /// mutex is always locked by one of the threads and other threads must wait to lock the mutex 
  /// before they do anything with the set.
  /// </summary>
  public class JobDefinitionSet
  {
    /// <summary>
    /// Load all job definitions from configured directory.
    /// </summary>
    /// <param name="jobDefDir">Job definition directory.</param>
    /// <returns>True if succeeded, else fail.</returns>
    public static bool LoadAllJobDefinitions(string jobDefDir)
    {
      string errInf = String.Empty;
      try
      {
        if (false == Directory.Exists(jobDefDir))
        {
          return false;
        }

        // Like the watcher's "*.xml" filter, so the files loaded at startup and the files watched
        // later are the same set.
        String[] filePaths = Directory.GetFiles(jobDefDir, "*.xml");
        if (null != filePaths && 0 < filePaths.Length)
        {
          string fullPath = String.Empty, jobId = String.Empty;
          Autobahn.Common.JobDefinition jobDef = null;
          for (int i = 0; i < filePaths.Length; i++)
          {
            fullPath = Path.GetFullPath(filePaths[i]);
            jobId = Path.GetFileNameWithoutExtension(fullPath);

            // Files that fail to load are skipped; the method still returns true, even when no
            // definition was loaded.
            jobDef = LoadJobDefinition(fullPath);

            if (null != jobDef)
            {
              // mJobIds and mJobDefs are parallel lists: index i in one matches index i in the
              // other, and every add and remove changes both together.
              mJobIds.Add(jobId);
              mJobDefs.Add(jobDef);
            }
          }
        }
      }
      catch (UnauthorizedAccessException uaEx)
      {
        // Do nothing
        errInf = String.Format(
          AutobahnService.SERVICE_NAME + " is not authorized to load Job Definitions. AUTOBAHN ERROR:{0}",
          uaEx.Message);
      }
      catch (System.Exception ex)
      {
        // Do nothing
        errInf = String.Format(
          AutobahnService.SERVICE_NAME + " is not authorized to load Job Definitions. AUTOBAHN ERROR:{0}",
          ex.Message);
      }

      if (String.Empty != errInf)
      {
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            AutobahnService.SERVICE_NAME,
            errInf,
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        Console.Error.WriteLine("[Error]");
        Console.Error.WriteLine("\t" + errInf);

      }


      Console.WriteLine("[Job Definitions]");
      for (int i = 0; i < Count(); i++)
      {
        Console.WriteLine("\t" + Get(i).JobId);
      }

      // Finished
      return true;
    }

    /// <summary>
    /// Callers must hold Lock. An unknown id is ignored.
    /// </summary>
    public static void RemoveJobDefinition(string jobId)
    {
      int index = mJobIds.IndexOf(jobId);
      if (0 > index)
      {
        return;
      }
      mJobIds.RemoveAt(index);
      mJobDefs.RemoveAt(index);
    }

    /// <summary>
    /// Callers must hold Lock. A new id is added at the end, and an existing id keeps its index and
    /// gets the new definition.
    /// </summary>
    public static void UpdateJobDefinition(string jobId, Autobahn.Common.JobDefinition jobDef)
    {
      Debug.Assert(mJobIds.Count == mJobDefs.Count);

      int index = mJobIds.IndexOf(jobId);
      if (0 > index)
      {
        mJobIds.Add(jobId);
        mJobDefs.Add(jobDef);
      }
      else
      {
        mJobDefs[index] = jobDef;
      }

    }


    /// <summary>
    /// Get count of job definitions
    /// </summary>
    /// <returns></returns>
    public static int Count()
    {
      Debug.Assert(mJobIds.Count == mJobDefs.Count);
      return mJobIds.Count;
    }


    /// <summary>
    /// Indexes move when a definition is removed, so index-based access is only consistent under a
    /// single Lock.
    /// </summary>
    public static Autobahn.Common.JobDefinition Get(int index)
    {
      Debug.Assert(0 <= index && index < mJobDefs.Count);
      return (Autobahn.Common.JobDefinition)mJobDefs[index];

    }

    public static Autobahn.Common.JobDefinition Get(string jobId)
    {
      int index = mJobIds.IndexOf(jobId);
      if (0 > index)
      {
        return null;
      }
      return (Autobahn.Common.JobDefinition)mJobDefs[index];

    }

    /// <summary>
    /// Lock the set of job definitions.
    /// </summary>
    /// <returns>True if succeeded, else fail.</returns>
    public static bool Lock()
    {
      // WaitOne waits with no timeout, so it returns true or throws AbandonedMutexException; it
      // never returns false.
      return mMutex.WaitOne();
    }

    /// <summary>
    /// Unlock the set of job definitions. mMutex.ReleaseMutex() returned void, 
    /// so I wrote this way.
    /// </summary>
    /// <returns></returns>
    public static bool Unlock()
    {
      mMutex.ReleaseMutex();
      return true;
    }


    /// <summary>
    /// Load one job definition from file.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns>The loaded job definition, or null if failed.</returns>
    private static Autobahn.Common.JobDefinition LoadJobDefinition(string filePath)
    {
      AutobahnFile fileTool = null;
      Autobahn.Common.JobDefinition jobDef = null;
      string str = string.Empty;
      try
      {
        fileTool = new AutobahnFile();
        Debug.Assert(null != fileTool);
        str = fileTool.LoadTextFile("LoadJobDefinition245", filePath);
      }
      catch (UnauthorizedAccessException ex)
      {
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            AutobahnService.SERVICE_NAME,
            "[UnauthorizedAccessException]In JobDefinitionSet.LoadJobDefinition. AUTOBAHN ERROR:" + ex.Message,
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        // Do nothing
        return null;
      }
      catch (System.Exception ex)
      {
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            AutobahnService.SERVICE_NAME,
            "[Exception]In JobDefinitionSet.LoadJobDefinition. AUTOBAHN ERROR:" + ex.Message,
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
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


    /// <summary>
    /// An array list holding all JobId.
    /// </summary>
    private static System.Collections.ArrayList mJobIds = null;

    /// <summary>
    /// An array list holding all loaded job definitions.
    /// </summary>
    private static System.Collections.ArrayList mJobDefs = null;

    /// <summary>
    /// A mutex to lock on the job definitions set.
    /// </summary>
    private static System.Threading.Mutex mMutex = null;

    /// <summary>
    /// static constructor
    /// </summary>
    static JobDefinitionSet()
    {
      mJobIds = new ArrayList();
      Debug.Assert(null != mJobIds);
      mJobDefs = new ArrayList();
      Debug.Assert(null != mJobDefs);

      bool createdNew = false;
      // A named mutex is used, so the lock is shared by name with any code that opens the same
      // name.
      mMutex = new System.Threading.Mutex(false, typeof(JobDefinitionSet).Name, out createdNew);
      Debug.Assert(null != mMutex);
    }
  } // class
} // namespace
