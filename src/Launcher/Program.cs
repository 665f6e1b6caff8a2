/*
 * Starts the installer. It fixes the working directory to the application folder and passes the
 * first argument, if any, as the package path to AppForm. When started without arguments, it first
 * registers a protocol handler: unless the WDJAPK registry key already exists, it extracts an
 * embedded helper executable to TEMP and runs it with the application folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Launcher
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Makes relative paths resolve against the install folder, whatever folder the process
            // was started from.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
            string path = null;
            if (args.Length > 0)
            {
                path = args[0];
            }
            else
            {
                // Registration is attempted only on a start without arguments.
                RegisterApkProtocol();
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new IWApkInstaller.AppForm(path));
        }

        private static void RegisterApkProtocol()
        {
            try
            {
                // An existing key means the protocol is already registered, so nothing is
                // extracted.
                var mWDJAPKProtocol = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"WDJAPK", false);
                if(mWDJAPKProtocol != null)
                {
                    mWDJAPKProtocol.Close();
                    return;
                }

                List<string> list = new List<string>(Assembly.GetExecutingAssembly().GetManifestResourceNames());
                List<string> finlist = list.FindAll(IsProtocolResource);

                var filepath = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), "wdjapkprotocol.exe");
                
                // Only the first matching resource is written; the break ends the loop after one.
                foreach (var name in finlist)
                {
                    using (var rstream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
                    {
                        // Create truncates, so no trailing bytes of an earlier, longer file remain.
                        using (var wstream = File.Create(filepath))
                        {
                            // 直接写文件
                            byte[] mybytes = new byte[rstream.Length];

                            rstream.Read(mybytes, 0, (int)rstream.Length);

                            wstream.Write(mybytes, 0, mybytes.Length);
                        }
                        break;
                    }
                }

                
                // The folder is quoted because it may contain spaces. If no resource matched, the
                // file may not exist and the start fails into the catch.
                Process.Start(filepath, "\""+ AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\"");
            }
            catch (Exception ex)
            {
                // Any failure is shown in a message box, and Main still goes on to open the form.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Matches a resource by its name suffix, because embedded resource names carry a namespace
        /// prefix.
        /// </summary>
        private static bool IsProtocolResource(string name)
        {
            return name.EndsWith("wdjapkprotocol.exe");
        }
    }
}
