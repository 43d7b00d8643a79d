using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Remoting.Channels.Http;
using System.Collections.Specialized;
using System.Runtime.Remoting.Channels;
using System.Net.Sockets;

namespace Welsavex.Autobahn.Common.ShareObjects
{
    /// <summary>
    /// Derives from MarshalByRefObject so the remote executive receives a reference to this agent
    /// rather than a copy, and its event callbacks travel back over the registered channel.
    /// </summary>
    public class RemoteJobExecutiveAgent : MarshalByRefObject,
        IRemoteJobExecutive
    {
        #region Instance Field

        /// <summary>
        /// Backing field for this instance's RemoteObjectEvent; the custom accessors below update
        /// it lock-free.
        /// </summary>
        event JobExecutionStatusEvent _RemoteObjectEvent;

        #endregion


        #region Static Field

        /// <summary>
        /// Static, so handlers registered through any agent instance share one multicast delegate
        /// and all receive every relayed event.
        /// </summary>
        static JobExecutionStatusEvent mTarget = null;
        static HttpChannel mChan = null;
        /// <summary>
        /// Holds "host", "port" and "remoteObjName"; null until ConfigureAgent runs.
        /// </summary>
        static Hashtable mConfig = null;
        /// <summary>
        /// Serves only as the monitor for the static settings, the handler list and the channel.
        /// </summary>
        static object mLock = new int[1];

        #endregion


        #region Implement IRemoteJobExecutive Member

        /// <summary>
        /// Later calls overwrite the stored values, and they take effect at the next URI built; a
        /// channel already registered is left as it is.
        /// </summary>
        public static void ConfigureAgent(string host, int port,
            string remoteObjName)
        {
            lock (mLock)
            {
                if (null == mConfig)
                {
                    mConfig = new Hashtable();
                    Debug.Assert(null != mConfig);
                }

                mConfig["host"] = host;
                mConfig["port"] = port;
                mConfig["remoteObjName"] = remoteObjName;
            } // lock
        }

        #endregion

        #region For IRemoteJobExecutiveAgent
        public RemoteJobExecutiveAgent()
        {

        }

        /// <summary>
        /// Adding the same handler twice makes it run twice per event, and one Deregister call
        /// removes only one copy.
        /// </summary>
        public void RegisterEventHandler(JobExecutionStatusEvent target)
        {
            lock (mLock)
            {
                mTarget += target;
            } // lock
        }

        /// <summary>
        /// Removes the local handler, then builds a fresh proxy and unsubscribes this agent from
        /// the remote event. That unsubscribe is a network call made while the shared lock is held.
        /// </summary>
        public void DeregisterEventHandler(JobExecutionStatusEvent target)
        {
            IRemoteJobExecutive remoteExecutive;
            string uri;
            lock (mLock)
            {
                mTarget -= target;
                remoteExecutive = null;
                uri = string.Empty;
                uri = string.Format("http://{0}:{1}/{2}",
                        mConfig["host"],
                        mConfig["port"],
                        mConfig["remoteObjName"]);
                remoteExecutive = (IRemoteJobExecutive)Activator.GetObject(
                        typeof(IRemoteJobExecutive), uri);
                remoteExecutive.RemoteObjectEvent -= OnRemoteObjectEvent;
                remoteExecutive = null;
            } // lock
        }

        /// <summary>
        /// Invoked by the remote executive through the channel; at least one handler must be
        /// registered, since invoking a null mTarget throws.
        /// </summary>
        public void OnRemoteObjectEvent(object sender,
            JobExecutionStatusEventArgs args)
        {
            mTarget(sender, args);
        }

        /// <summary>
        /// A null lease means the object never expires, so the remote side can keep calling back
        /// however long a job runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion

        #region Implement IRemoteJobExecutive member


        /// <summary>
        /// Each accessor reads the current delegate, builds the combined or reduced one, and stores
        /// it only if the field still holds what was read; otherwise it retries, so concurrent
        /// subscribers never lose an update.
        /// </summary>
        public event JobExecutionStatusEvent RemoteObjectEvent
        {
            add
            {
                JobExecutionStatusEvent d;

                do
                {
                    d = _RemoteObjectEvent;
                }
                while (d != System.Threading.Interlocked
                    .CompareExchange<JobExecutionStatusEvent>(
                    ref _RemoteObjectEvent, d + value, d));
            }
            remove
            {
                JobExecutionStatusEvent d;

                do
                {
                    d = _RemoteObjectEvent;
                }
                while (d != System.Threading.Interlocked
                    .CompareExchange<JobExecutionStatusEvent>(
                    ref _RemoteObjectEvent, d - value, d));
            }
        }

        /// <summary>
        /// Returns the remote executive's result, or false when no proxy is obtained or any step
        /// throws.
        /// </summary>
        public bool ExecuteJob(string jobId,string runModel)
        {
            try
            {
                IRemoteJobExecutive remoteExecutive = null;
                string uri = string.Empty;

                RegisterChannel();

                uri = string.Format("http://{0}:{1}/{2}",
                    mConfig["host"],
                    mConfig["port"],
                    mConfig["remoteObjName"]);

                remoteExecutive = (IRemoteJobExecutive)Activator.GetObject(
                    typeof(IRemoteJobExecutive), uri);

                bool apiSource = false;
                // For example, runModel "API" sets apiSource to true, sends an empty run model to
                // the server and skips the event subscription, so no status callbacks come back.
                if (runModel == "API")
                {
                    apiSource = true;
                    runModel = string.Empty;
                }
                if (null != remoteExecutive)
                {
                    if (!apiSource)
                    {
                        // Removing before adding keeps a single subscription of this agent even
                        // when jobs are started repeatedly.
                        remoteExecutive.RemoteObjectEvent -= OnRemoteObjectEvent;
                        remoteExecutive.RemoteObjectEvent += OnRemoteObjectEvent;
                    }

                    return remoteExecutive.ExecuteJob(jobId, runModel);
                }
            }
            catch (Exception ex)
            {

                string mdxLog = "Autobahn DX";
                // Writes an error entry under the "Autobahn DX" source, combining the stack trace,
                // message, inner exception and source into one text.
                System.Diagnostics.EventLog.WriteEntry(mdxLog, ex.StackTrace + " " + ex.Message + " " + ex.InnerException + " " + ex.Source, EventLogEntryType.Error);
            }

            return false;
        }

        /// <summary>
        /// Unlike ExecuteJob, this method neither subscribes to events nor catches exceptions, so
        /// remoting failures reach the caller.
        /// </summary>
        public bool StopJob(string jobId)
        {
            IRemoteJobExecutive remoteExecutive = null;
            string uri = string.Empty;

            RegisterChannel();
            uri = string.Format("http://{0}:{1}/{2}",
                mConfig["host"],
                mConfig["port"],
                mConfig["remoteObjName"]);

            remoteExecutive = (IRemoteJobExecutive)Activator.GetObject(
                typeof(IRemoteJobExecutive), uri);

            if (null != remoteExecutive)
            {
                return remoteExecutive.StopJob(jobId);
            }

            return false;
        }


        /// <summary>
        /// To execute a temporary job
        /// </summary>
        /// <param name="jobDef"></param>
        /// <returns></returns>
        public bool ExecuteTemporaryJob(string jobDef, string runModel)
        {
            // Follows the same steps as ExecuteJob, including the "API" handling, but any
            // exception propagates to the caller.
            IRemoteJobExecutive remoteExecutive = null;
            string uri = string.Empty;

            RegisterChannel();

            uri = string.Format("http://{0}:{1}/{2}",
                mConfig["host"],
                mConfig["port"],
                mConfig["remoteObjName"]);

            remoteExecutive = (IRemoteJobExecutive)Activator.GetObject(
                typeof(IRemoteJobExecutive), uri);

            bool apiSource = false;
            if (runModel == "API")
            {
                apiSource = true;
                runModel = string.Empty;
            }
            if (null != remoteExecutive)
            {
                if (!apiSource)
                {
                    remoteExecutive.RemoteObjectEvent -= OnRemoteObjectEvent;
                    remoteExecutive.RemoteObjectEvent += OnRemoteObjectEvent;
                }
                return remoteExecutive.ExecuteTemporaryJob(jobDef, runModel);
            }

            return false;
        }



        #endregion

        /// <summary>
        /// Registers the Http channel
        /// </summary>
        private void RegisterChannel()
        {
            // Creates and registers the shared channel at most once per process; it both sends
            // calls and listens for callbacks.
            ListDictionary props = null;
            IDictionary srvProps = null;

            lock (mLock)
            {
                if (null == mChan)
                {
                    props = new ListDictionary();
                    Debug.Assert(null != props);
                    // Port 0 lets the operating system pick a free listening port.
                    props.Add("port", 0);
                    // The service that calls back runs on this machine (it reads the same settings), so
                    // the callback channel listens on the loopback address only.
                    props.Add("bindTo", "127.0.0.1");
                    props.Add("machineName", "127.0.0.1");

                    srvProps = new Hashtable();
                    Debug.Assert(null != srvProps);

                    // Full deserialization is needed so the server side of this channel can accept
                    // callback calls; it also lets this agent pass its own reference as an event
                    // handler.
                    srvProps["typeFilterLevel"] = "Full";

                    // Specify the server-side Soap formatter and sink provider
                    SoapServerFormatterSinkProvider serverSinkProvider = new SoapServerFormatterSinkProvider(
                        srvProps, null);

                    // Create the client-side Soap sink provider
                    SoapClientFormatterSinkProvider clientSinkProvider = new SoapClientFormatterSinkProvider();

                    // All failures are swallowed. If the constructor succeeded but registration
                    // failed, mChan is already set and no later call retries; if the constructor
                    // threw, mChan stays null and the next call tries again.
                    try
                    {
                        mChan = new HttpChannel(props, clientSinkProvider, serverSinkProvider);
                        Debug.Assert(null != mChan);

                        // Register an Http channel with the Soap formatters
                        ChannelServices.RegisterChannel(mChan, false);
                    }
                    catch (System.Runtime.Remoting.RemotingException)
                    {
                    }
                    catch (SocketException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                } // if
            } // lock
        }

        /// <summary>
        /// Appends a timestamped entry to a fixed file path, creating the file when absent; any I/O
        /// error is only printed to the console.
        /// </summary>
        public static void WriteLog(string message)
        {
            try
            {
                System.IO.StreamWriter sw = null;
                string path = @"E:\ejoblog.txt";
                if (System.IO.File.Exists(path))
                {
                    sw = System.IO.File.AppendText(path);
                }
                else
                {
                    sw = System.IO.File.CreateText(path);
                }
                sw.WriteLine("[" + DateTime.Now.ToString() + "]:\n" + message);
                sw.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


    } // class RemoteJobExecutiveAgent
}
