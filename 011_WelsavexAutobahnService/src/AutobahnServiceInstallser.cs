using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.ServiceProcess;
using Welsavex.Autobahn.Common;
using Welsavex.Autobahn.Service.States;
using Welsavex.Autobahn.Service.Threads;

namespace Welsavex.Autobahn.Service
{
    #region service Installer

    /// <summary>
    /// Installer of the Autobahn service.
    /// </summary>
    [RunInstaller(true)]
    public class AutobahnServiceInstallser : Installer
    {
        private ServiceInstaller serviceInstaller1;
        private ServiceProcessInstaller processInstaller;

        /// <summary>
        /// Constructor
        /// </summary>
        public AutobahnServiceInstallser()
        {
            // Both installers are needed: the process installer sets the account the service
            // process runs under, and the service installer registers the service itself.
            processInstaller = new ServiceProcessInstaller();
            serviceInstaller1 = new ServiceInstaller();

            // set the privileges : if you want to run under special user context change properties here.
            processInstaller.Account = ServiceAccount.LocalSystem;
            // Automatic means the service control manager starts the service at boot, without a
            // manual start.
            serviceInstaller1.StartType = ServiceStartMode.Automatic;
            // The same constant is the event log source for every entry this service writes.
            serviceInstaller1.ServiceName = AutobahnService.SERVICE_NAME;

            // Both installers must be in the collection; the service installer relies on the
            // process installer for its account.
            Installers.Add(serviceInstaller1);
            Installers.Add(processInstaller);
        }
    }

    #endregion
}
