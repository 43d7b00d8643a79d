using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Timers;
using System.IO;
using System.Threading;
using System.Runtime.Remoting;


using Welsavex.Autobahn.JobDefinition;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.IO;
using Welsavex.Autobahn.Service.States;
using Welsavex.Autobahn.Service.Threads;

using mscore;
using System.Diagnostics;

namespace Welsavex.Autobahn.Service
{
  /// <summary>
  /// The main entrance of Autobahn.
  /// </summary>
  public class AutobahnService : System.ServiceProcess.ServiceBase
  {
    /// <summary>
    /// The service name.
    /// </summary>
    public static readonly string SERVICE_NAME = "Autobahn DX";

    /// <summary>
    /// Static so the remote request thread and other classes can reach the executive without an
    /// instance; starts out null.
    /// </summary>
    public static RemoteJobExecutive JobExecutive = null;

    private System.ComponentModel.Container components = null;

    private System.Timers.Timer jobSchedulerTimer = null;

    public AutobahnService()
    {
      // This call is required by the Windows.Forms Component Designer.
      InitializeComponent();
    }

    /// <summary>
    /// This method should be used in JobExecutionThread, JobDefinitionWatcher, JobScheduler, 
    /// and RemoteRequestThread to check if the service is being stopped. If this method returns 
    /// true, then the threads should exit operation as soon as possible.
    /// </summary>
    /// <returns></returns>
    public static bool IsStopping()
    {
      // mStopping is written by OnStop on the service control thread and read by worker threads,
      // so both sides take mLock.
      lock (mLock)
      {
        return mStopping;
      }
    }

    private static bool mStopping = false;
    /// <summary>
    /// Any reference type works as a lock object; the literal 1 is boxed once when the static field
    /// is initialized and that same object is used every time.
    /// </summary>
    private static object mLock = 1;

    /// <summary>
    /// Main function.
    /// </summary>
    static void Main()
    {
      // change configuration for debug
      System.AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", "..\\config\\Autobahn.config");

      Console.WriteLine("[Config]");
      Console.WriteLine("\tjobdefdir:" + ConfigSetting.GetJobDefineDir());
      Console.WriteLine("\tpdfjunctiondir:" + ConfigSetting.GetPdfJunctionDir());
      Console.WriteLine("\ttiffjunctiondir:" + ConfigSetting.GetTiffJunctionDir());
      Console.WriteLine("\tautobahntemp:" + ConfigSetting.GetTempDir());
      Console.WriteLine("\tautobahnwork:" + ConfigSetting.GetWorkDir());
      Console.WriteLine("\tjobdefdir:" + ConfigSetting.GetJobDefineDir());
      Console.WriteLine("\tsteptypedefdir:" + ConfigSetting.GetStepTypeDefineDir());
      Console.WriteLine("\tjobstatusdir:" + ConfigSetting.GetJobStatusDir());
      Console.WriteLine("\timgdir:" + ConfigSetting.GetImageDir());
      Console.WriteLine("\tremote.host:" + ConfigSetting.GetRemoteHost());
      Console.WriteLine("\tremote.port:" + ConfigSetting.GetRemotePort());
      Console.WriteLine("\tremote.objectname:" + ConfigSetting.GetRemoteObjectName());
      Console.WriteLine("\u000Bersion:" + ConfigSetting.GetVersion());

      ServiceBase[] ServicesToRun;

      ServicesToRun = new ServiceBase[] { new AutobahnService() };

      // Run blocks until every service in the array has stopped, so the thread pool settings below
      // only take effect after shutdown.
      System.ServiceProcess.ServiceBase.Run(ServicesToRun);

      ThreadManager t = new ThreadManager();

      Debug.Assert(null != t);

      ICorThreadpool it = t;

      Debug.Assert(null != it);

      // Asks for 1000 worker threads and 100 completion port threads through the ICorThreadpool
      // interface.
      it.SetMaxThreads(1000, 100);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      // Set the name of this service
      ServiceName = SERVICE_NAME;
      // Set the event log enabled
      AutoLog = true;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (null != components)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// On service start, first load all Job Definition and Step Type Definition files, 
    /// then feed data into JobDefinitionSet and StepDefinitionSet. After data is ready, 
    /// JobScheduler and JobDefinitionWatcher will do their job.
    /// </summary>
    /// <param name="args"></param>
    protected override void OnStart(string[] args)
    {
      Thread t1 = new Thread(new ThreadStart(RemoteRequestThreadMethod.Run));
      Debug.Assert(null != t1);
      t1.Start();
      // Join blocks OnStart until RemoteRequestThreadMethod.Run returns, so Run has to finish its
      // setup and return instead of looping, or the service never finishes starting.
      t1.Join();

      // This runs before any job thread exists, so a status file still marked Running is left over
      // from an earlier process and is marked as interrupted.
      CheckTheJobStatus();

      // Load Job Definition files
      string jobDefDir = ConfigSetting.GetJobDefineDir();
      bool suc = JobDefinitionSet.LoadAllJobDefinitions(jobDefDir);
      // LoadAllJobDefinitions returns false only when the directory does not exist; unreadable or
      // invalid files are skipped and the load still reports success.
      if (false == suc)
      {
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            SERVICE_NAME,
            "Failed to load job definition files. Service stopped.",
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        Console.Error.WriteLine("Failed to load job definition files. Service stopped.");
        // StopService kills the process, so the code below only runs when loading succeeded.
        this.StopService(SERVICE_NAME);
      }

      // Load Step Type Definition files
      string stepTypeDefDir = ConfigSetting.GetStepTypeDefineDir();
      suc = StepDefinitionSet.LoadAllStepDefinitions(stepTypeDefDir);
      if (false == suc)
      {
        try
        {
          System.Diagnostics.EventLog.WriteEntry(
            SERVICE_NAME,
            "Failed to load step type definition files. Service stopped.",
            System.Diagnostics.EventLogEntryType.Error);
        }
        catch (System.Exception)
        {
        }
        Console.Error.WriteLine("Failed to load step type definition files. Service stopped.");
        this.StopService(SERVICE_NAME);
      }

      // Start JobScheduler thread
      jobSchedulerTimer = new System.Timers.Timer();
      Debug.Assert(null != jobSchedulerTimer);
      // The interval is in milliseconds, so Schedule fires once a second. Elapsed is raised on a
      // thread-pool thread, so a slow run can overlap the next one, and the two named mutexes
      // serialize them.
      jobSchedulerTimer.Interval = 1000;
      jobSchedulerTimer.Elapsed += new System.Timers.ElapsedEventHandler(JobScheduler.Schedule);
      jobSchedulerTimer.Start();

      // Start JobDefinitionWatcher thread
      Thread watchdogThread = new Thread(new ThreadStart(new JobDefinitionWatcherThreadMethod(jobDefDir).Run));
      Debug.Assert(null != watchdogThread);
      watchdogThread.Start();

      System.Console.WriteLine("[State]");
      System.Console.WriteLine("\tService started.");
    }

    /// <summary>
    /// Stop all Execution threads.
    /// </summary>
    protected override void OnStop()
    {
      System.Console.WriteLine("[OnStop]");

      // No new scheduling runs are started once the service is stopping.
      if (null != jobSchedulerTimer)
      {
        jobSchedulerTimer.Stop();
      }

      // Notify all threads it's time to stop.
      lock (mLock)
      {
        // Threads that poll IsStopping see the flag before StopAllThreads is called.
        mStopping = true;
      }
      // StopAllThreads runs while the execution thread set is locked so that the set cannot change
      // under it.
      JobExecutionThreadSet.Lock();
      JobExecutionThreadSet.StopAllThreads();
      JobExecutionThreadSet.Unlock();

      // This runs after the threads are told to stop, so jobs still marked Running are recorded as
      // Stopped rather than as interrupted at the next start.
      SetTheJobStatus();
    }

    private void StopService(string serviceName)
    {
      // Brute force, bang, and kill zess process.
      Process.GetCurrentProcess().Kill();
    }


    private void SetTheJobStatus()
    {
      // Directory.GetFiles is called outside the try, so a missing status directory throws out of
      // this method.
      string[] statusDir = Directory.GetFiles(ConfigSetting.GetJobStatusDir(), "*.xml");
      // One file that cannot be read or saved ends the loop, and the files after it are left
      // unchanged.
      try
      {
        JobStatus status = null;
        for (int i = 0; i < statusDir.Length; i++)
        {
          status = new JobStatus();
          status.Load(statusDir[i]);
          if (JobStateValue.Running == status.JobState)
          {
            status.JobState = JobStateValue.Stopped;
            status.Update(statusDir[i]);
          }
          status = null;
        }
      }
      catch (Exception exp)
      {
      }
    }

    private void CheckTheJobStatus()
    {
      string[] statusDir = Directory.GetFiles(ConfigSetting.GetJobStatusDir(), "*.xml");
      try
      {
        JobStatus status = null;
        for (int i = 0; i < statusDir.Length; i++)
        {
          status = new JobStatus();
          status.Load(statusDir[i]);
          if (JobStateValue.Running == status.JobState)
          {
            status.JobState = JobStateValue.ServiceInterupted;
            status.Update(statusDir[i]);
          }
          status = null;
        }
      }
      catch (Exception exp)
      {
      }
    }
  }    // class AutobahnService

}	// namespace Welsavex.Autobahn.Service
