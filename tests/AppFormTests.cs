using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CoreUtils.Common;
using Xunit;
using static Launcher.Tests.TestSupport;

namespace Launcher.Tests
{
    /// <summary>
    /// Opening a package, its permission links, dropping and closing (jobs 1, 2, 3 and 8).
    /// </summary>
    public class AppFormTests
    {
        /// <summary>
        /// With the usual minimum SDK of 8; the test below expects CAMERA and READ_SMS as high risk
        /// and INTERNET as low.
        /// </summary>
        private static readonly string Demo = BuildApk(Permissions("CAMERA", "READ_SMS", "INTERNET", "VIBRATE", "WAKE_LOCK", "NFC", "FLASHLIGHT"));

        private static void Click(Control link)
        {
            // OnClick is protected, so it is called by reflection to raise Click the way a user's
            // click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Depth-first search returning the first control with this text, or null.
        /// </summary>
        private static Control Labelled(Control parent, string text)
        {
            foreach (Control child in parent.Controls)
            {
                Control found = child.Text == text ? child : Labelled(child, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [Fact]
        public void OpeningAPackageShowsItsDetailsAndHighRiskPermissions()
        {
            using (var form = Show(Demo))
            {
                Assert.Equal("Demo", Text(form, "label_filename"));
                // The size goes through the same helper, so the test does not rest on the built
                // file's exact length.
                Assert.Equal("1.2.3 - " + TypeConvert.SetBytesSizetoSizeString(new FileInfo(Demo).Length), Text(form, "label_version"));
                // minSdkVersion 8 reads as Android 2.2.
                Assert.Equal("最低要求 Android 2.2", Text(form, "label_reqversion"));
                // The icon has been extracted to a file in the temp folder.
                Assert.True(File.Exists(Get<PictureBox>(form, "picture_box").ImageLocation));
                Assert.True(Get<Button>(form, "button_install").Enabled);
                var panel = Get<Panel>(form, "permissionPanel");
                Assert.True(Labelled(panel, "拍照和录像").Visible);
                Assert.True(Labelled(panel, "读取短信").Visible);
                Assert.True(Labelled(panel, "显示其他权限").Visible);
                // Low-risk permissions stay hidden until the link is clicked.
                Assert.False(Labelled(panel, "访问网络").Visible);
            }
        }

        [Fact]
        public void APathThatDoesNotExistShowsItsMessageAndDisablesInstall()
        {
            using (var form = Show("/nowhere/demo.apk"))
            {
                Assert.Equal("文件不存在：/nowhere/demo.apk", Text(form, "label_msg"));
                Assert.False(Get<Button>(form, "button_install").Enabled);
            }
        }

        [Fact]
        public void APackageWithoutSdkVersionShowsAndroid10AndUnknownPermissionsByName()
        {
            using (var form = Show(BuildApk("<uses-permission android:name=\"com.example.OWN\" />")))
            {
                Assert.Equal("最低要求 Android 1.0", Text(form, "label_reqversion"));
                // With no uses-sdk, the level reads as Android 1.0. The unknown permission lands
                // in the hidden low-risk group, which is its Parent.
                Assert.False(Labelled(form, "com.example.OWN").Parent.Visible);
            }
        }

        [Fact]
        public void TheLinksShowAndHideTheOtherPermissionsAndTheWindowFollows()
        {
            using (var form = Show(Demo))
            {
                var panel = Get<Panel>(form, "permissionPanel");
                int collapsed = form.Height;
                int collapsedPanel = panel.Height;
                Click(Labelled(panel, "显示其他权限"));
                Control low = Labelled(panel, "访问网络").Parent;
                Assert.True(low.Visible);
                // The expanded panel is always 250 high, and the window grows by exactly as much
                // as the panel does.
                Assert.Equal(250, panel.Height);
                Assert.Equal(collapsed + 250 - collapsedPanel, form.Height);

                Click(Labelled(low, "只显示高风险权限"));
                Assert.False(low.Visible);
                Assert.Equal(collapsedPanel, panel.Height);
                Assert.Equal(collapsed, form.Height);
            }
        }

        [Fact]
        public void DroppingAPackageLoadsIt()
        {
            using (var form = Show(null))
            {
                var data = new DataObject(DataFormats.FileDrop, new[] { Demo });
                // OnDragDrop is called directly, since no real drag can be made from a test.
                typeof(Form).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All) });
                Assert.Equal("Demo", Text(form, "label_filename"));
                Assert.True(Get<Button>(form, "button_install").Enabled);
            }
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            var form = Show(Demo);
            Get<Button>(form, "button_close").PerformClick();
            // Closing a window shown modelessly disposes it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void SizesAndApiLevelsReadAsPeopleReadThem()
        {
            Assert.Equal("500 B", TypeConvert.SetBytesSizetoSizeString(500));
            Assert.Equal("820 KB", TypeConvert.SetBytesSizetoSizeString(820 * 1024));
            Assert.Equal("1.5 MB", TypeConvert.SetBytesSizetoSizeString(1536 * 1024));
            Assert.Equal("Android 4.4", ApkHelper.ApiVerToAndroidVer("19"));
            // Level 99 is past the table, so it reads as "API 99".
            Assert.Equal("API 99", ApkHelper.ApiVerToAndroidVer("99"));
        }
    }
}
