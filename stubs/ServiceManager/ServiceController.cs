// Stand-in for the Windows service manager behind System.ServiceProcess.ServiceController, which
// Mono does not implement. It reports, starts and stops a service run by mono-service: the service
// "Autobahn DX" is Autobahn.Service.exe beside this assembly, and it runs while the process whose
// id mono-service wrote into its lock file (/tmp/Autobahn.Service.exe.lock by default) is alive.
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace ServiceManager
{
    public class ServiceController
    {
        public static string LockFile = "/tmp/Autobahn.Service.exe.lock";
        static readonly string Exe = Path.Combine(Path.GetDirectoryName(typeof(ServiceController).Assembly.Location), "Autobahn.Service.exe");

        public ServiceController(string name) { ServiceName = name; }

        public string ServiceName { get; private set; }

        public static ServiceController[] GetServices()
        {
            return new ServiceController[] { new ServiceController("Autobahn DX") };
        }

        int Pid
        {
            get
            {
                try
                {
                    int pid = int.Parse(File.ReadAllText(LockFile).Trim());
                    return Directory.Exists("/proc/" + pid) ? pid : 0;
                }
                catch (Exception) { return 0; }
            }
        }

        public ServiceControllerStatus Status
        {
            get { return Pid > 0 ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped; }
        }

        public bool CanStop { get { return Pid > 0; } }

        public void Start()
        {
            // mono-service will not start while the lock file of a service that has died is left
            if (Pid == 0) File.Delete(LockFile);
            ProcessStartInfo psi = new ProcessStartInfo("mono-service", "-l:" + LockFile + " -d:\"" + Path.GetDirectoryName(Exe) + "\" \"" + Exe + "\"");
            psi.UseShellExecute = false;
            Process.Start(psi).WaitForExit();
        }

        public void Stop()
        {
            int pid = Pid;
            if (pid > 0) Process.Start("kill", pid.ToString()).WaitForExit();
        }
    }
}
