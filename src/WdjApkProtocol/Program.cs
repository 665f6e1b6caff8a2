using Microsoft.Win32;

namespace WdjApkProtocol
{
    /// <summary>
    /// Helper carried inside Launcher.exe and run on its argumentless start. It registers the .apk
    /// handler, so that opening a package starts Launcher.exe with its path. The one argument is
    /// Launcher's folder, ending in the path separator.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            using (RegistryKey command = Registry.ClassesRoot.CreateSubKey(@"WDJAPK\shell\open\command"))
            {
                command.SetValue("", "\"" + args[0] + "Launcher.exe\" \"%1\"");
            }
            using (RegistryKey apk = Registry.ClassesRoot.CreateSubKey(".apk"))
            {
                apk.SetValue("", "WDJAPK");
            }
        }
    }
}
