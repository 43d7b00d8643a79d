/*
 * Reads host, port and object name from configuration, opens an HTTP channel on that port with
 * SOAP formatters, and registers RemoteJobExecutive as a singleton well-known type under the
 * object name. It then stores a proxy for the composed URL in AutobahnService.JobExecutive. Any
 * exception becomes an error message that the finally block writes to the event log and the error
 * console. Run returns nothing, so callers can tell failure only through those logs and the state
 * of AutobahnService.JobExecutive.
 */
using System;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Specialized;
using Welsavex.Autobahn.Common;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;

namespace Welsavex.Autobahn.Service.Threads
{
    /// <summary>
	/// This class represents the thread by which remote objects listens to service requests
	/// </summary>
	public class RemoteRequestThreadMethod
    {
        /// <summary>
        /// Configure the http channel and register the remote object
        /// </summary>
        public static void Run()
        {
            // get parameters from config file
            string remoteHost = ConfigSetting.GetRemoteHost();
            string remotePort = ConfigSetting.GetRemotePort();
            string remoteObjectName = ConfigSetting.GetRemoteObjectName();

            // construct URL to the remote object
            string urlToRemote = "http://" + remoteHost + ":" + remotePort + "/" + remoteObjectName;

            // An empty message marks success; the finally block logs only when a catch has filled
            // it in.
            string errMsg = string.Empty;
            try
            {
                // create a property to config serialization
                IDictionary props = new Hashtable();
                System.Diagnostics.Debug.Assert(props != null);
                // A Full filter level lets the server formatter deserialize more than the
                // low-level type set, such as delegates that clients pass to the remote event.
                props["typeFilterLevel"] = "Full";

                //  create a ListDictionary to configure channel properties
                ListDictionary channelProps = new ListDictionary();
                System.Diagnostics.Debug.Assert(null != channelProps);
                // A non-numeric port throws FormatException here, which the general catch turns
                // into the logged error.
                channelProps.Add("port", Int32.Parse(remotePort));
 
                // establish http connection with remote object
                HttpChannel httpChannel = new HttpChannel(channelProps, 
                    new SoapClientFormatterSinkProvider(),
                    new SoapServerFormatterSinkProvider(props, null)
                    );
                System.Diagnostics.Debug.Assert(httpChannel != null);
                if (null == ChannelServices.GetChannel(httpChannel.ToString()))
                {
                    // The false argument registers the channel without requesting channel
                    // security.
                    ChannelServices.RegisterChannel(httpChannel, false);
                }
                
                // register remote object
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteJobExecutive),
                    remoteObjectName,  WellKnownObjectMode.Singleton);

                // create the server representative
                AutobahnService.JobExecutive =  (RemoteJobExecutive)
                    Activator.GetObject(typeof(RemoteJobExecutive), urlToRemote);
                // A null proxy is turned into a RemotingException so that it reaches the same
                // logging path as other failures.
                if (null == AutobahnService.JobExecutive)
                {
                    throw new RemotingException();
                }

                Console.WriteLine("[State]");
                Console.WriteLine("\tRemoting system started.");
            }
            catch (SocketException e4)
            {
                errMsg = "Failed to configure the remoting system. " + AutobahnService.SERVICE_NAME +
                    " will not be able to respond to remote request. AUTOBAHN ERROR:" + e4.Message;
            }
            catch (RemotingException e4)
            {
                errMsg = "Failed to configure the remoting system. " + AutobahnService.SERVICE_NAME +
                    " will not be able to respond to remote request. AUTOBAHN ERROR:" + e4.Message;
            }
            catch (Exception e4)
            {
                errMsg = "Failed to configure the remoting system. " + AutobahnService.SERVICE_NAME +
                    " will not be able to respond to remote request. AUTOBAHN ERROR:" + e4.Message;
            }
            finally
            {
                if (String.Empty != errMsg)
                {
                    // A failure to write to the event log is ignored so that the console output
                    // below still happens.
                    try
                    {
                        System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME,
                            errMsg, System.Diagnostics.EventLogEntryType.Error);
                    }
                    catch (Exception)
                    {
                    }

                    Console.Error.WriteLine("[Error]");
                    Console.Error.WriteLine("\t" + errMsg);
                }
            }
        }
    }
}
