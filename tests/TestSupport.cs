using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using IWApkInstaller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// Builds packages with aapt, shows AppForm as Launcher does and reads its controls.
    /// </summary>
    static class TestSupport
    {
        /// <summary>
        /// This walks up from the output folder to the first folder holding stubs.
        /// </summary>
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        public static readonly string Folder = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

        private static string FindRoot(string dir)
        {
            // This throws when no folder up to the root holds stubs, because GetDirectoryName
            // gives null there.
            return Directory.Exists(Path.Combine(dir, "stubs")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
        }

        /// <summary>
        /// A package labelled Demo, version 1.2.3, with the given manifest lines and an icon.
        /// </summary>
        public static string BuildApk(string manifestLines)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "res", "drawable"));
            using (var icon = new Bitmap(48, 48))
            {
                icon.Save(Path.Combine(dir, "res", "drawable", "icon.png"));
            }
            File.WriteAllText(Path.Combine(dir, "AndroidManifest.xml"),
                "<manifest xmlns:android=\"http://schemas.android.com/apk/res/android\" package=\"com.example.demo\" android:versionName=\"1.2.3\">"
                + manifestLines + "<application android:label=\"Demo\" android:icon=\"@drawable/icon\" /></manifest>");
            string apk = Path.Combine(dir, "demo.apk");
            // aapt runs inside dir, so the relative paths and the output demo.apk all resolve
            // there. The framework package supplies the android: attributes.
            Run("aapt", "package -M AndroidManifest.xml -S res -I /usr/share/android-framework-res/framework-res.apk -F demo.apk", dir);
            return apk;
        }

        public static string Permissions(params string[] names)
        {
            // Only Permissions adds uses-sdk, so BuildApk("") gives a package without a minimum
            // SDK.
            return "<uses-sdk android:minSdkVersion=\"8\" />" + string.Concat(Array.ConvertAll(names, n => "<uses-permission android:name=\"android.permission." + n + "\" />"));
        }

        public static AppForm Show(string path)
        {
            var form = new AppForm(path);
            form.Show();
            // DoEvents lets the window handle its pending messages before its controls are read.
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(Control parent, string name) where T : Control
        {
            // This searches nested controls and takes the first match; a missing name throws.
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static string Text(Control parent, string name)
        {
            return Get<Control>(parent, name).Text;
        }

        /// <summary>
        /// Handles the window's messages until the condition holds, for at most 30 seconds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out");
                Application.DoEvents();
                // The sleep keeps the loop from spinning while another process works.
                Thread.Sleep(20);
            }
        }

        public static string Run(string file, string arguments, string dir = null)
        {
            // Commands run in the program folder unless dir is given.
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir ?? Folder };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A failure message carries the command and what it printed.
                Assert.True(process.ExitCode == 0, file + " " + arguments + ": " + output);
                return output;
            }
        }
    }
}
