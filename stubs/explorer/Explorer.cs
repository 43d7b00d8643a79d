// Stand-in for Windows' explorer.exe, which the administration program starts to show a folder or to open a
// file with the program that opens its kind: here the desktop's opener, xdg-open (Debian xdg-utils), does that.
using System.Diagnostics;

class Explorer
{
    static int Main(string[] args)
    {
        ProcessStartInfo psi = new ProcessStartInfo("xdg-open", "\"" + string.Join(" ", args).Replace('\\', '/') + "\"");
        psi.UseShellExecute = false;
        using (Process p = Process.Start(psi))
        {
            p.WaitForExit();
            return p.ExitCode;
        }
    }
}
