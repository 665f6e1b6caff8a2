using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static Launcher.Tests.TestSupport;

namespace Launcher.Tests
{
    /// <summary>
    /// The first start's .apk handler and the phone manager's button (jobs 6 and 7).
    /// </summary>
    public class LauncherTests
    {
        /// <summary>
        /// Standard output is redirected at the descriptor level, because a started child inherits
        /// descriptor 1, not Console.Out.
        /// </summary>
        [DllImport("libc")]
        private static extern int open(string path, int flags, int mode);

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// The default value of a key under HKEY_CLASSES_ROOT, read afresh: Mono keeps what it read
        /// of a key for the life of an application domain.
        /// </summary>
        private static string ReadFreshly(string key)
        {
            // Each read uses a new domain, so nothing cached by an earlier read is seen.
            AppDomain domain = LauncherDomain();
            try
            {
                domain.SetData("key", key);
                domain.DoCallBack(ReadKey);
                return (string)domain.GetData("value");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void ReadKey()
        {
            // A missing key gives null through ?. instead of throwing.
            AppDomain.CurrentDomain.SetData("value", Registry.ClassesRoot.OpenSubKey((string)AppDomain.CurrentDomain.GetData("key"))?.GetValue(""));
        }

        /// <summary>
        /// An application domain whose folder ends in the separator, as a started program's does; the
        /// test runner's does not.
        /// </summary>
        private static AppDomain LauncherDomain()
        {
            // A base that already ends in '/' gets no second one.
            return AppDomain.CreateDomain("Launcher", null, new AppDomainSetup { ApplicationBase = Folder.TrimEnd('/') + "/" });
        }

        [Fact]
        public void AnArgumentlessFirstStartRegistersTheApkHandler()
        {
            // Deleting first makes the test see only what this start writes; false means a missing
            // key is not an error.
            Registry.ClassesRoot.DeleteSubKeyTree("WDJAPK", false);
            Registry.ClassesRoot.DeleteSubKeyTree(".apk", false);
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "Launcher.exe") + "\"") { UseShellExecute = false };
            info.EnvironmentVariables["TEMP"] = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            using (Process launcher = Process.Start(info))
            {
                try
                {
                    // The launcher is killed in finally, so it never outlives a timeout.
                    PumpUntil(() => ReadFreshly(".apk") != null);
                }
                finally
                {
                    launcher.Kill();
                }
            }
            Assert.Equal("WDJAPK", ReadFreshly(".apk"));
            // The quoted path, then "%1" quoted for paths with spaces.
            Assert.Equal("\"" + Path.Combine(Folder, "Launcher.exe") + "\" \"%1\"", ReadFreshly(@"WDJAPK\shell\open\command"));
            using (var form = Show(null))
            {
                Assert.Equal("可以把.apk文件拖入此窗口进行安装。", Text(form, "label_msg"));
                Assert.False(Get<Button>(form, "button_install").Enabled);
            }
        }

        [Fact]
        public void ThePhoneManagerBesideTheProgramIsStartedAndTheWindowCloses()
        {
            string manager = Path.Combine(Folder, "norvitec.exe");
            // For example, ".../bin/Debug/net48/" gives "Debug", the build configuration.
            string configuration = Path.GetFileName(Path.GetDirectoryName(Folder.TrimEnd('/')));
            File.Copy(Path.Combine(Root, "stubs", "norvitec", "bin", configuration, "net48", "norvitec.exe"), manager, true);
            string output = Path.GetTempFileName();
            // Descriptor 1 is saved here so it can be restored afterwards.
            int stdout = dup(1);
            AppDomain launcher = LauncherDomain();
            try
            {
                // The manager inherits this process's standard output, which goes to a file meanwhile.
                int file = open(output, 1 | 0x200, 0);
                // After dup2, descriptor 1 is the file; the extra descriptor is closed.
                dup2(file, 1);
                close(file);
                launcher.DoCallBack(ClickThePhoneManagerButton);
                // The manager runs on its own, so this waits until it has written something.
                PumpUntil(() => new FileInfo(output).Length > 0);
            }
            finally
            {
                // This runs even on failure. Deleting the manager lets the other test find it
                // missing.
                dup2(stdout, 1);
                File.Delete(manager);
                AppDomain.Unload(launcher);
            }
            Assert.Equal("norvitec apkinstaller", File.ReadAllText(output).Trim());
        }

        private static void ClickThePhoneManagerButton()
        {
            // This runs in the launcher domain, so the program folder ends in the separator.
            var form = Show(null);
            Get<Button>(form, "button_open_client").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void WithoutThePhoneManagerItsButtonOffersItAndDoesNothing()
        {
            AppDomain launcher = LauncherDomain();
            launcher.DoCallBack(ClickTheMissingPhoneManagerButton);
            AppDomain.Unload(launcher);
        }

        private static void ClickTheMissingPhoneManagerButton()
        {
            using (var form = Show(null))
            {
                var button = Get<Button>(form, "button_open_client");
                Assert.Equal("安装豌豆荚手机精灵", button.Text);
                button.PerformClick();
                // With no manager beside the program, the window stays open.
                Assert.False(form.IsDisposed);
            }
        }
    }
}
