using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace CoreUtils.Common
{
    /// <summary>
    /// Reads a package's manifest with aapt ("aapt dump badging") and describes its permissions from
    /// the table in permissions.txt.
    /// </summary>
    public static class ApkHelper
    {
        /// <summary>
        /// One permission as the window shows it.
        /// </summary>
        public class PermissionDescription
        {
            public string label;
            public string detail;
            public bool isDanger;
        }

        /// <summary>
        /// Android version by API level; the index is the level.
        /// </summary>
        private static readonly string[] AndroidVersions =
        {
            null, "1.0", "1.1", "1.5", "1.6", "2.0", "2.0.1", "2.1", "2.2", "2.3", "2.3.3",
            "3.0", "3.1", "3.2", "4.0", "4.0.3", "4.1", "4.2", "4.3", "4.4", "4.4W",
            "5.0", "5.1", "6.0", "7.0", "7.1", "8.0", "8.1", "9", "10", "11",
            "12", "12L", "13", "14", "15", "16"
        };

        private static Dictionary<string, PermissionDescription> permissionTable;

        /// <summary>
        /// Fills the outputs from the package's manifest. When aapt refuses the file, detailsMsg holds
        /// aapt's message and the other outputs stay as they were passed.
        /// </summary>
        public static void GetApkManifestInfo(string filepath, ref string versionName, ref string mPermit, ref string minSdkVersion, ref string detailsMsg, ref string lable, ref string imgurl, ref List<string> Permission, ref List<PermissionDescription> mPermissionItems)
        {
            ProcessStartInfo info = new ProcessStartInfo("aapt", "dump badging \"" + filepath + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.StandardOutputEncoding = Encoding.UTF8;
            string output;
            using (Process aapt = Process.Start(info))
            {
                var error = aapt.StandardError.ReadToEndAsync();
                output = aapt.StandardOutput.ReadToEnd();
                aapt.WaitForExit();
                if (aapt.ExitCode != 0)
                {
                    detailsMsg = error.Result.Trim();
                    return;
                }
            }

            string icon = null;
            minSdkVersion = null;
            Permission = new List<string>();
            foreach (string line in output.Split('\n'))
            {
                Match m;
                if ((m = Regex.Match(line, "^package:.* versionName='([^']*)'")).Success)
                {
                    versionName = m.Groups[1].Value;
                }
                else if ((m = Regex.Match(line, "^sdkVersion:'([^']*)'")).Success)
                {
                    minSdkVersion = m.Groups[1].Value;
                }
                else if ((m = Regex.Match(line, "^application-label:'([^']*)'")).Success)
                {
                    lable = m.Groups[1].Value;
                }
                else if ((m = Regex.Match(line, "^application-icon-\\d+:'([^']*)'")).Success)
                {
                    // Densities come in rising order, so the last one is the sharpest.
                    icon = m.Groups[1].Value;
                }
                else if ((m = Regex.Match(line, "^uses-permission:(?: name=)?'([^']*)'")).Success)
                {
                    Permission.Add(m.Groups[1].Value);
                }
            }
            mPermit = string.Join(";", Permission);

            mPermissionItems = new List<PermissionDescription>();
            foreach (string name in Permission)
            {
                PermissionDescription known;
                mPermissionItems.Add(GetPermissionTable().TryGetValue(name, out known) ? known : new PermissionDescription { label = name, detail = "" });
            }

            // An adaptive icon is XML, not a bitmap, and is not shown.
            if (icon != null && !icon.EndsWith(".xml"))
            {
                using (ZipArchive zip = ZipFile.OpenRead(filepath))
                {
                    ZipArchiveEntry entry = zip.GetEntry(icon);
                    if (entry != null)
                    {
                        imgurl = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(icon));
                        entry.ExtractToFile(imgurl);
                    }
                }
            }
        }

        /// <summary>
        /// The Android version of an API level, such as "Android 2.2" for "8"; a level that is not
        /// known is given back as it is.
        /// </summary>
        public static string ApiVerToAndroidVer(string apiver)
        {
            int level;
            if (int.TryParse(apiver, out level) && level > 0 && level < AndroidVersions.Length)
            {
                return "Android " + AndroidVersions[level];
            }
            return "API " + apiver;
        }

        /// <summary>
        /// Loads permissions.txt once: a line a permission, its name, 1 when dangerous, its label and
        /// its detail, separated by tabs.
        /// </summary>
        private static Dictionary<string, PermissionDescription> GetPermissionTable()
        {
            if (permissionTable == null)
            {
                var table = new Dictionary<string, PermissionDescription>();
                using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("CoreUtils.permissions.txt"), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 4)
                        {
                            table[parts[0]] = new PermissionDescription { isDanger = parts[1] == "1", label = parts[2], detail = parts[3] };
                        }
                    }
                }
                permissionTable = table;
            }
            return permissionTable;
        }
    }
}
