using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CoreUtils.Properties;
using Newtonsoft.Json.Linq;
using Xunit;
using static Launcher.Tests.TestSupport;

namespace Launcher.Tests
{
    /// <summary>
    /// Install through adb on stand-in phones, and the user log (jobs 4 and 5).
    /// </summary>
    public class InstallTests
    {
        /// <summary>
        /// A stand-in phone from stubs/, attached to adb's server while it lives.
        /// </summary>
        private sealed class Phone : IDisposable
        {
            public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            private readonly string serial;
            private readonly Process process;

            public Phone(int port)
            {
                // host:port is the serial that adb connect takes and that adb devices lists.
                serial = "127.0.0.1:" + port;
                process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "adbdevice.py") + "\" " + port + " \"" + Folder + "\"") { UseShellExecute = false });
                PumpUntil(() => Run("adb", "connect " + serial).Contains("connected to"));
            }

            public void Dispose()
            {
                // Disconnecting first stops adb from listing a dead phone in the next test.
                Run("adb", "disconnect " + serial);
                process.Kill();
                process.WaitForExit();
            }
        }

        private static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "userlog.txt");

        private static string[] LogLines()
        {
            return File.Exists(LogPath) ? File.ReadAllLines(LogPath) : new string[0];
        }

        /// <summary>
        /// Clicks Install and waits for the outcome; gives the message and the log entry it added, if any.
        /// </summary>
        private static string Install(string apk, bool logged, out JObject entry)
        {
            // userlog.txt is shared by all tests and kept between runs, so only the change in line
            // count is checked.
            int before = LogLines().Length;
            using (var form = Show(apk))
            {
                var install = Get<Button>(form, "button_install");
                install.PerformClick();
                // Install stays disabled while the attempt runs.
                Assert.False(install.Enabled);
                // This waits for both the re-enabled button and, when logged, the new line, which
                // may come in either order.
                PumpUntil(() => install.Enabled && (!logged || LogLines().Length > before));
                Assert.True(form.AllowDrop);
                // The JSON is the second tab field of the newest line.
                entry = logged ? JObject.Parse(LogLines().Last().Split('\t')[1]) : null;
                Assert.Equal(logged ? before + 1 : before, LogLines().Length);
                return Text(form, "label_msg");
            }
        }

        [Fact]
        public void InstallOnTheOnePhoneSucceedsAndIsLogged()
        {
            string apk = BuildApk(Permissions("CAMERA"));
            using (var phone = new Phone(16011))
            {
                JObject entry;
                Assert.StartsWith("安装成功", Install(apk, true, out entry));
                Assert.Equal(File.ReadAllBytes(apk), File.ReadAllBytes(Path.Combine(phone.Folder, "data", "app", "demo.apk")));
                Assert.True((bool)entry["success"]);
                Assert.Equal("AppInstallLog", LogLines().Last().Split('\t')[0]);
            }
        }

        [Fact]
        public void ARefusedPackageShowsAdbsReasonAndIsLogged()
        {
            // A random folder keeps the name broken.apk; the content is not a package, so the
            // phone refuses it.
            string notApk = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "broken.apk");
            Directory.CreateDirectory(Path.GetDirectoryName(notApk));
            File.WriteAllText(notApk, "not a package");
            using (new Phone(16012))
            {
                JObject entry;
                Assert.Equal("安装失败：Failure [INSTALL_PARSE_FAILED_NOT_APK]，您可以尝试用豌豆荚手机精灵完整版进行重试。", Install(notApk, true, out entry));
                Assert.False((bool)entry["success"]);
                Assert.Equal("INSTALL_PARSE_FAILED_NOT_APK", (string)entry["error_type"]);
            }
        }

        [Fact]
        public void WithoutAPhoneInstallSaysSo()
        {
            JObject entry;
            // With no phone connected nothing is installed and nothing is logged.
            Assert.Contains(ResourcesCoreUtils.INSTALL_FAILED_DEVICE_NOTFOUND, Install(BuildApk(""), false, out entry));
        }

        [Fact]
        public void WithTwoPhonesInstallSaysSo()
        {
            using (new Phone(16013))
            using (new Phone(16014))
            {
                JObject entry;
                // Install refuses to choose between two ready phones.
                Assert.Contains(ResourcesCoreUtils.INSTALL_FAILED_DEVICE_TOO_MUCH, Install(BuildApk(""), false, out entry));
            }
        }
    }
}
