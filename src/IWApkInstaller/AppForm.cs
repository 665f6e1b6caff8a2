/*
 * Shows details of one Android package file and installs it on a single USB-connected device. The
 * path comes from the constructor or a drag-and-drop, goes through load_apk_information and then
 * parsing_apk_information, which rebuild the header labels and a permission list of dangerous rows
 * plus a hidden panel of the other rows. adjustWindowsDisplay resizes the window to fit that list.
 * Install runs install_apk_proc on a background thread, which reports back to the UI thread
 * through Invoke and an InstallMsg callback. AllowDrop doubles as the "no install running" flag
 * that keeps the install button disabled during an install.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CoreUtils.Common;
using System.Diagnostics;
using System.Threading;
using PCSuitLibary.UserLog.Action;
using WD.PCSuit.Network.ADB;
using WD.PCSuit.Network.ConnectionService;
using CoreUtils.Properties;
using PCSuitLibary.UserLog;
using PCSuitLibary.CloudServer;
using Newtonsoft.Json;

namespace IWApkInstaller
{
    public class AppForm : Form 
    {
        /// <summary>
        /// Command-line argument passed to the client executable when the open-client button starts
        /// it.
        /// </summary>
        private const string ARG = "apkinstaller";
        /// <summary>
        /// Fixed height of a permission name label, also used as the gap between rows and as the
        /// height of the expand and collapse links.
        /// </summary>
        private const int defaultlabelheight = 20;

        /// <summary>
        /// The current package path. It is replaced on every drop and read by the install thread
        /// when Install is pressed.
        /// </summary>
        private string apkfilepath;
        /// <summary>
        /// Captured right after InitializeComponent, so it is the designer size. Each re-parse
        /// resets the window to it before the list height is added again.
        /// </summary>
        private int winformdefaultheight;
        private int winformdefaultwidth;
        private string tracemsg;
        private string wdjexepath;
        private long mCounter;

        /// <summary>
        /// Holds the non-dangerous rows and the collapse link. It is rebuilt on every parse, so the
        /// previous instance is only used to dispose its row fonts.
        /// </summary>
        private Panel lowPermissionPanel;
        private Label showPermission;
        private Label lowPermissionHide;
        /// <summary>
        /// Total vertical space taken by the dangerous rows. It is also the y position of the
        /// expand link and of lowPermissionPanel.
        /// </summary>
        private int mHighPermissionHeight;
        /// <summary>
        /// Total height of the non-dangerous rows inside lowPermissionPanel, and the y position of
        /// its collapse link.
        /// </summary>
        private int mLowPermissionHeight;

        private IContainer components;
        private Button button_open_client;
        private Button button_close;
        private Label label_filename;
        private Button button_install;
        private PictureBox picture_box;
        private Label label_version;
        private Label label_reqversion;
        private Label label_msg;
        private Label label1;
        private Panel permissionPanel;

        /// <summary>
        /// The path may be null (the launcher passes null when started without arguments).
        /// Form1_Load then shows the drag-and-drop hint instead of parsing.
        /// </summary>
        public AppForm(string path)
        {
            this.tracemsg = "";
            this.InitializeComponent();

            this.apkfilepath = path;
            this.winformdefaultheight = this.Height;
            this.winformdefaultwidth = this.Width;
        }

        /// <summary>
        /// Runs once when the form loads. It resolves the client executable, first through
        /// getwdjexepath and then through a file next to the application. If neither is found, the
        /// open-client button gets an alternate caption.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.wdjexepath = this.getwdjexepath();
            if (this.wdjexepath == null && File.Exists(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"norvitec.exe"))
            {
                this.wdjexepath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"norvitec.exe";
            }
            if (this.wdjexepath == null)
            {
                this.button_open_client.Text = "安装豌豆荚手机精灵";
            }

            if (this.apkfilepath == null)
            {
                this.label_msg.Text = "可以把.apk文件拖入此窗口进行安装。";
                this.button_install.Enabled = false;
            }
            else
            {
                // Parses the file only when a path was given at start; dropped files go straight
                // to load_apk_information from Form1_DragDrop.
                this.load_apk_information(this.apkfilepath);
            }
        }

        private string getwdjexepath()
        {
            try
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Entry point for every new path, from start-up and from drops. Install is enabled only
        /// for a path that exists. A null or missing path disables Install and shows why, and any
        /// exception from parsing is shown in the status label rather than thrown.
        /// </summary>
        private void load_apk_information(string apkpath)
        {
            try
            {
                apkfilepath = apkpath;
                if (apkpath == null)
                {
                    this.button_install.Enabled = false;
                    this.label_msg.Text = "文件路径为空，无法安装软件。";
                    return;
                }
                else if (!File.Exists(apkpath))
                {
                    this.button_install.Enabled = false;
                    this.label_msg.Text = "文件不存在：" + apkpath;
                    return;
                }
                else
                {
                    this.button_install.Enabled = true;
                    this.parsing_apk_information(apkpath);
                    return;
                }
            }
            catch (Exception ex)
            {
                this.label_msg.Text = "加载安装地址异常：" + ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the whole display for one package. It clears the old labels and rows, restores
        /// the default window size, and reads the manifest through ApkHelper. It then lays out the
        /// dangerous rows directly in permissionPanel, followed by an expand link, and puts the
        /// remaining rows in a hidden lowPermissionPanel at the same y. Finally it sizes the
        /// window.
        /// </summary>
        private void parsing_apk_information(string filepath)
        {
            label_filename.Text = "";
            label_version.Text = "";
            label_reqversion.Text = "";

            // Undoes any growth from the previous package so the later height calculation starts
            // from the designer size.
            this.MinimumSize = new Size(this.winformdefaultwidth, this.winformdefaultheight);
            this.Height = this.winformdefaultheight;

            permissionPanel.Height = defaultlabelheight;
            // The old rows are disposed, with the bold fonts that their name labels were given.
            if (this.lowPermissionPanel != null)
            {
                foreach (Control row in this.lowPermissionPanel.Controls)
                {
                    if (row.Font != permissionPanel.Font) row.Font.Dispose();
                }
            }
            // Disposing a row also takes it out of the panel.
            while (permissionPanel.Controls.Count > 0)
            {
                Control row = permissionPanel.Controls[0];
                if (row.Font != permissionPanel.Font) row.Font.Dispose();
                row.Dispose();
            }
            this.label_msg.Text = filepath;

            String temppath = Environment.GetEnvironmentVariable("TEMP");
            if (temppath == null) temppath = @"C:\";

            string lable = "";
            string versionName = "";
            string minSdkVersion = "";
            string imgurl = "";
            string mPermit = "";
            string detailsMsg = "";
            List<string> Permission = new List<string>();
            
            List<ApkHelper.PermissionDescription> mPermissionItems = null;

            // Every output is filled through ref parameters. lable, imgurl and minSdkVersion may
            // come back empty or null, and the branches below fall back for each.
            ApkHelper.GetApkManifestInfo(filepath, ref versionName, ref mPermit, ref minSdkVersion, ref detailsMsg, ref lable, ref imgurl, ref Permission, ref mPermissionItems);
            FileInfo applicationfileinfo = new FileInfo(filepath);
            // parsing display info
            if (lable != null && lable != "")
            {
                label_filename.Text = lable;
            }
            else
            {
                // Falls back to the bare file name when the manifest has no label.
                label_filename.Text = Path.GetFileName(filepath);
            }
            // Version name followed by the file size in readable units, taken from the file on
            // disk.
            label_version.Text = versionName + " - " + TypeConvert.SetBytesSizetoSizeString(applicationfileinfo.Length);
            if (minSdkVersion != null)
            {
                label_reqversion.Text = "最低要求 " + ApkHelper.ApiVerToAndroidVer(minSdkVersion);
            }
            else
            {
                label_reqversion.Text = "最低要求 Android 1.0";
            }
            label_msg.Text = Properties.Resources.Install_Text;
            // A non-empty icon location is loaded by the PictureBox. Otherwise the default image
            // is reloaded from the form's resources, because an earlier package may have replaced
            // it.
            if (imgurl != null && imgurl != "")
            {
                picture_box.ImageLocation = imgurl;
            }
            else
            {
                var resources = new System.ComponentModel.ComponentResourceManager(typeof(AppForm));
                picture_box.Image = ((System.Drawing.Image)(resources.GetObject("picture_box.Image")));
            }
           
            // permission list
            this.mHighPermissionHeight = 0;
            if (mPermissionItems != null)
            {
                for (int i = 0; i < mPermissionItems.Count; i++)
                {
                    ApkHelper.PermissionDescription pers = mPermissionItems[i];
                    if (pers.isDanger)
                    {
                        PictureBox image = new PictureBox();
                        image.SizeMode = PictureBoxSizeMode.Zoom;
                        image.Size = new Size(16, 16);
                        image.Image = Properties.Resources.alert_14x14;
                        // Each row starts 5 pixels below the running height. The alert icon sits
                        // at x 5 and the text at x 21.
                        image.Location = new Point(5, 5 + this.mHighPermissionHeight);
                        this.permissionPanel.Controls.Add(image);


                        Label label = new Label();
                        label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
                        label.Text = pers.label;
                        label.Width = permissionPanel.Width - 45;
                        label.AutoSize = false;
                        label.Height = defaultlabelheight;
                        label.Location = new Point(21, 5 + this.mHighPermissionHeight);
                        this.permissionPanel.Controls.Add(label);

                        Label detail = new Label();
                        detail.Text = pers.detail;
                        detail.AutoSize = true;
                        // The width is capped and the height is left at 0, so the detail text
                        // wraps and AutoSize grows it vertically. Its Height is read only after it
                        // is added.
                        detail.MaximumSize = new Size(permissionPanel.Width - 45, 0);
                        detail.Location = new Point(21, 5 + this.mHighPermissionHeight + defaultlabelheight);
                        this.permissionPanel.Controls.Add(detail);
                        // Advances by name label, detail and one gap. For example, a 13-pixel
                        // detail adds 20 + 13 + 20 = 53, so the next row starts at y 58.
                        mHighPermissionHeight += label.Height + detail.Height + defaultlabelheight;

                    }
                }
            }
            // This link sits directly below the last dangerous row; with no dangerous permissions
            // it lands at y 0.
            showPermission = new Label();
            showPermission.Text = Properties.Resources.ShowOtherPermission;
            showPermission.AutoSize = true;
            showPermission.MaximumSize = new Size(permissionPanel.Width - 45, 0);
            showPermission.Location = new Point(5, this.mHighPermissionHeight);
            showPermission.Click += new EventHandler(ShowOtherPermission_Click);
            showPermission.ForeColor = Color.SteelBlue;
            showPermission.Height = defaultlabelheight;
            this.permissionPanel.Controls.Add(showPermission);


            this.mLowPermissionHeight = 0;
            // Same y as the expand link, so when the panel is shown it covers the spot the hidden
            // link left.
            this.lowPermissionPanel = new Panel();
            this.lowPermissionPanel.Location = new Point(0, this.mHighPermissionHeight);
            this.lowPermissionPanel.MaximumSize = new Size(permissionPanel.Width, 0);
            // AutoSize with a zero maximum height lets the panel grow to fit its rows while its
            // width stays capped at the outer panel's width.
            this.lowPermissionPanel.AutoSize = true;
            if (mPermissionItems != null)
            {
                for (int i = 0; i < mPermissionItems.Count; i++)
                {
                    ApkHelper.PermissionDescription pers = mPermissionItems[i];
                    if (!pers.isDanger)
                    {
                        Label label = new Label();
                        label.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
                        label.Text = pers.label;
                        label.Width = permissionPanel.Width - 45;
                        label.AutoSize = false;
                        label.Height = defaultlabelheight;
                        label.Location = new Point(21, 5 + this.mLowPermissionHeight);
                        this.lowPermissionPanel.Controls.Add(label);


                        Label detail = new Label();
                        detail.Text = pers.detail;
                        detail.AutoSize = true;
                        detail.MaximumSize = new Size(permissionPanel.Width - 45, 0);
                        detail.Location = new Point(21, 5 + this.mLowPermissionHeight + defaultlabelheight);
                        this.lowPermissionPanel.Controls.Add(detail);
                        // Same row arithmetic as the dangerous list, but it is measured inside
                        // lowPermissionPanel starting from 0.
                        mLowPermissionHeight += label.Height + detail.Height + defaultlabelheight;

                    }
                }
            }


            this.lowPermissionHide = new Label();
            lowPermissionHide.Text = Properties.Resources.ShowHightPermissionOnly;
            lowPermissionHide.AutoSize = true;
            lowPermissionHide.MaximumSize = new Size(permissionPanel.Width - 45, 0);
            lowPermissionHide.Location = new Point(5, this.mLowPermissionHeight);
            lowPermissionHide.Click += new EventHandler(HidePermission_Click);
            lowPermissionHide.ForeColor = Color.SteelBlue;
            lowPermissionHide.Height = defaultlabelheight;
            this.lowPermissionPanel.Controls.Add(lowPermissionHide);
            this.lowPermissionPanel.Location = new Point(0, this.mHighPermissionHeight);
            this.lowPermissionPanel.Visible = false;
            this.permissionPanel.Controls.Add(this.lowPermissionPanel);

            // The collapsed view shows the dangerous rows plus one line for the expand link.
            this.permissionPanel.Height = mHighPermissionHeight + defaultlabelheight;

            adjustWindowsDisplay();
        }

        /// <summary>
        /// Collapses the list back to the dangerous rows and the expand link, then resizes the
        /// window.
        /// </summary>
        private void HidePermission_Click(object sender, EventArgs e)
        {
            if (this.lowPermissionPanel != null)
            {
                this.lowPermissionPanel.Visible = false;
            }
            this.showPermission.Visible = true;
            // With no dangerous rows, the collapsed height is 78, the designer height of the
            // panel, instead of only one link line.
            this.permissionPanel.Height = this.mHighPermissionHeight == 0 ? 78 : this.mHighPermissionHeight + defaultlabelheight;
            adjustWindowsDisplay();

        }

        /// <summary>
        /// Expands the list. The outer panel must hold both sections plus one line, and
        /// adjustWindowsDisplay may cap that and add scrolling.
        /// </summary>
        private void ShowOtherPermission_Click(object sender, EventArgs e)
        {
            this.showPermission.Visible = false;
            if (this.lowPermissionPanel != null)
            {
                this.lowPermissionPanel.Visible = true;
            }
            this.permissionPanel.Height = this.mHighPermissionHeight + this.mLowPermissionHeight + defaultlabelheight;
            adjustWindowsDisplay();
        }

        /// <summary>
        /// Fits the window to the permission list. Heights over 250 are capped with scrolling
        /// turned on. The window is the default height plus the panel height minus 80, so an
        /// uncapped 78-pixel panel makes the window 2 pixels shorter than the default, and a capped
        /// panel makes it 170 taller. Its bottom-anchored buttons and message move with it.
        /// </summary>
        private void adjustWindowsDisplay()
        {
            if (this.permissionPanel.Height > 250)
            {
                this.permissionPanel.AutoScroll = true;
                this.permissionPanel.Height = 250;
            }
            int winheight = this.winformdefaultheight + this.permissionPanel.Height - 80;
            this.MinimumSize = new Size(this.winformdefaultwidth, winheight);
            this.Height = winheight;
            // Install is enabled after every resize, unless an install is running: dropping is
            // off only then.
            this.button_install.Enabled = this.AllowDrop;
        }

        /// <summary>
        /// Runs on a background thread started by Button_install_Click. Every UI update goes
        /// through Invoke with mInstallMsg, and success is reported as code 0. The null-path,
        /// missing-file and device-count returns exit before the log is written. An install result,
        /// or an exception after the checks, is recorded as one JSON install log entry.
        /// </summary>
        private void install_apk_proc()
        {
            AppInstallLog userLog = new AppInstallLog();
            // Runs on the UI thread through Invoke. It re-enables Install, shows the result, and
            // sets AllowDrop back to true, which ends the "install running" state that
            // adjustWindowsDisplay checks.
            InstallMsg mInstallMsg = (errcode, msg) =>
            {
                this.button_install.Enabled = true;
                if (errcode == 0)
                {
                    this.label_msg.Text = "安装成功，豌豆荚手机精灵里还有更多有意思的软件哦。";
                }
                else
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        this.label_msg.Text = "安装失败：" + msg + "，您可以尝试用豌豆荚手机精灵完整版进行重试。";
                    }
                    else
                    {
                        this.label_msg.Text = "安装失败：" + errcode.ToString() + "，您可以尝试用豌豆荚手机精灵完整版进行重试。";
                    }
                }
                this.AllowDrop = true;
            };

            try
            {
                // Reads the shared field once, so a drop during the checks cannot change which
                // file is checked and installed.
                string apk_path = this.apkfilepath;
                if (apk_path == null)
                {
                    this.Invoke(mInstallMsg, -1, "可以把.apk文件拖入此窗口进行安装");
                    return;
                }

                if (!File.Exists(apk_path))
                {
                    this.Invoke(mInstallMsg, -1, "文件" + apk_path + "不存在");
                    return;
                }

                AdbService adb = AdbService.Instance;
                List<DeviceInfo> list = adb.GetAvailableDevices();
                // Exactly one device is required: none and more than one are each rejected with
                // their own message.
                if (list == null || list.Count == 0)
                {
                    this.Invoke(mInstallMsg, -1, ResourcesCoreUtils.INSTALL_FAILED_DEVICE_NOTFOUND);
                    return;
                }
                if (list != null && list.Count > 1)
                {
                    this.Invoke(mInstallMsg, -1, ResourcesCoreUtils.INSTALL_FAILED_DEVICE_TOO_MUCH);
                    return;
                }
                // The package is copied to a temporary path, and that copy, not the original, is
                // what gets installed.
                string tempApkPath = TypeConvert.CopyToTempFilePath(apk_path);
                INSTALL_STATE installstate = adb.Install(tempApkPath, true, AdbService.INSTALL_LOCATION.INSTALL_AUTO, false);
                if (installstate == INSTALL_STATE.INSTALL_SUCCESS)
                {
                    this.Invoke(mInstallMsg, 0, null);
                    userLog.error_string = null;
                    userLog.error_type = null;
                    userLog.success = true;
                }
                else
                {
                    // adb.Error is the text shown and logged. When it is empty, the callback falls
                    // back to showing the numeric code.
                    this.Invoke(mInstallMsg, -1, adb.Error);
                    userLog.error_string = adb.Error;
                    userLog.error_type = adb.Error_Type;
                    if (string.IsNullOrEmpty(userLog.error_type))
                    {
                        // A generic error type is recorded when the service gives none, so a
                        // failure is never logged without a type.
                        userLog.error_type = "DOUBLE_CLICK_INSTALL_FAILED";
                    }
                    userLog.success = false;
                }
            }
            catch (Exception ex)
            {
                this.Invoke(mInstallMsg, -1, "未知错误");
                userLog.error_string = ": " + ex.Message;
                userLog.error_type = "DOUBLE_CLICK_INSTALL_FAILED";
                userLog.success = false;
            }
            // These fields are the same for every logged outcome, so they are set after the
            // branches.
            userLog.install_type = AppInstallLog.InstallType.APP;
            userLog.source = AppInstallLog.InstallSource.ANDROID;
            userLog.canceled = false;
            InstanceLog.GetInstace().AddLog(new LogDataItem(userLog.GetClassName(), JsonConvert.SerializeObject(userLog)));
        }

        /// <summary>
        /// Clears AllowDrop before the worker starts, so drops are refused and adjustWindowsDisplay
        /// keeps Install disabled until mInstallMsg restores it. The thread is a background thread
        /// and does not keep the process alive after the form closes.
        /// </summary>
        private void Button_install_Click(object sender, EventArgs e)
        {
            try
            {
                this.AllowDrop = false;
                this.label_msg.Text = "正在安装软件......";
                Thread t = new Thread(new ThreadStart(this.install_apk_proc));
                t.IsBackground = true;
                t.Start();
                this.button_install.Enabled = false;
            }
            catch (Exception ex)
            {
                this.label_msg.Text = "安装软件异常：" + ex.Message;
            }
        }

        private void button_close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Accepts only file drops; any other dragged data shows the no-drop cursor.
        /// </summary>
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// File.Exists returns false for a null path, so when no client was found the click does
        /// nothing. Otherwise the client is started with ARG and this form closes.
        /// </summary>
        private void button_open_client_Click(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(this.wdjexepath))
                {
                    Process.Start(this.wdjexepath, AppForm.ARG);
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                this.label_msg.Text = "启动程序异常：" + ex.Message;
            }
        }

        /// <summary>
        /// Only the first dropped file is used and any others are ignored.
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // given path must point to a file
            String apkpath = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            this.load_apk_information(apkpath);
        }

        /// <summary>
        /// Disposes the designer component container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The buttons and message label are anchored to the bottom-left, so
        /// they follow the bottom edge when adjustWindowsDisplay changes the height. The permission
        /// panel starts at 525 by 78 with a white background.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppForm));
            this.button_open_client = new System.Windows.Forms.Button();
            this.button_close = new System.Windows.Forms.Button();
            this.label_filename = new System.Windows.Forms.Label();
            this.button_install = new System.Windows.Forms.Button();
            this.picture_box = new System.Windows.Forms.PictureBox();
            this.label_version = new System.Windows.Forms.Label();
            this.label_reqversion = new System.Windows.Forms.Label();
            this.label_msg = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.permissionPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.picture_box)).BeginInit();
            this.SuspendLayout();
            // 
            // button_open_client
            // 
            this.button_open_client.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_open_client.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button_open_client.Location = new System.Drawing.Point(309, 233);
            this.button_open_client.Name = "button_open_client";
            this.button_open_client.Size = new System.Drawing.Size(149, 25);
            this.button_open_client.TabIndex = 2;
            this.button_open_client.Text = "启动豌豆荚手机精灵";
            this.button_open_client.UseVisualStyleBackColor = true;
            this.button_open_client.Click += new System.EventHandler(this.button_open_client_Click);
            // 
            // button_close
            // 
            this.button_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_close.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.button_close.Location = new System.Drawing.Point(464, 233);
            this.button_close.Name = "button_close";
            this.button_close.Size = new System.Drawing.Size(75, 25);
            this.button_close.TabIndex = 3;
            this.button_close.Text = "关闭";
            this.button_close.UseVisualStyleBackColor = true;
            this.button_close.Click += new System.EventHandler(this.button_close_Click);
            // 
            // label_filename
            // 
            this.label_filename.AutoSize = true;
            this.label_filename.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label_filename.Location = new System.Drawing.Point(74, 11);
            this.label_filename.Name = "label_filename";
            this.label_filename.Size = new System.Drawing.Size(0, 20);
            this.label_filename.TabIndex = 2;
            // 
            // button_install
            // 
            this.button_install.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_install.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.button_install.ForeColor = System.Drawing.SystemColors.ControlText;
            this.button_install.Location = new System.Drawing.Point(12, 233);
            this.button_install.Name = "button_install";
            this.button_install.Size = new System.Drawing.Size(114, 25);
            this.button_install.TabIndex = 1;
            this.button_install.Text = "安装";
            this.button_install.UseVisualStyleBackColor = true;
            this.button_install.Click += new System.EventHandler(this.Button_install_Click);
            // 
            // picture_box
            // 
            this.picture_box.Image = ((System.Drawing.Image)(resources.GetObject("picture_box.Image")));
            this.picture_box.Location = new System.Drawing.Point(12, 16);
            this.picture_box.Name = "picture_box";
            this.picture_box.Size = new System.Drawing.Size(48, 48);
            this.picture_box.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picture_box.TabIndex = 4;
            this.picture_box.TabStop = false;
            // 
            // label_version
            // 
            this.label_version.AutoSize = true;
            this.label_version.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_version.Location = new System.Drawing.Point(74, 40);
            this.label_version.Name = "label_version";
            this.label_version.Size = new System.Drawing.Size(0, 13);
            this.label_version.TabIndex = 2;
            // 
            // label_reqversion
            // 
            this.label_reqversion.AutoSize = true;
            this.label_reqversion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_reqversion.Location = new System.Drawing.Point(74, 61);
            this.label_reqversion.Name = "label_reqversion";
            this.label_reqversion.Size = new System.Drawing.Size(0, 13);
            this.label_reqversion.TabIndex = 2;
            // 
            // label_msg
            // 
            this.label_msg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label_msg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label_msg.Location = new System.Drawing.Point(9, 193);
            this.label_msg.Name = "label_msg";
            this.label_msg.Size = new System.Drawing.Size(530, 35);
            this.label_msg.TabIndex = 2;
            this.label_msg.Text = "请插上手机后点击安装，将其安装到手机。本安装器暂不支持 Wi-Fi 连接。如您需通过 Wi-Fi 安" +
    "装，请启动豌豆荚手机精灵。";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label1.Location = new System.Drawing.Point(9, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(163, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "此应用有权限进行以下操作：";
            // 
            // permissionPanel
            // 
            this.permissionPanel.AutoScroll = true;
            this.permissionPanel.BackColor = System.Drawing.SystemColors.Window;
            this.permissionPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.permissionPanel.Location = new System.Drawing.Point(12, 106);
            this.permissionPanel.MinimumSize = new System.Drawing.Size(525, 78);
            this.permissionPanel.Name = "permissionPanel";
            this.permissionPanel.Size = new System.Drawing.Size(525, 78);
            this.permissionPanel.TabIndex = 7;
            // 
            // AppForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(551, 264);
            this.Controls.Add(this.permissionPanel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.picture_box);
            this.Controls.Add(this.button_install);
            this.Controls.Add(this.label_msg);
            this.Controls.Add(this.label_reqversion);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.label_filename);
            this.Controls.Add(this.button_close);
            this.Controls.Add(this.button_open_client);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(436, 243);
            this.Name = "AppForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "豌豆荚应用快速安装器";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            ((System.ComponentModel.ISupportInitialize)(this.picture_box)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Callback used with Invoke to report an install result on the UI thread. Code 0 means
        /// success, and -1 with an optional message means failure.
        /// </summary>
        public delegate void InstallMsg(int errcode, string msg);
    }
}
