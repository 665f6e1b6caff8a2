using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using WD.PCSuit.Network.ConnectionService;

namespace WD.PCSuit.Network.ADB
{
    public enum INSTALL_STATE
    {
        INSTALL_SUCCESS,
        INSTALL_FAILED
    }

    /// <summary>
    /// Talks to phones through the adb client on the PATH.
    /// </summary>
    public class AdbService
    {
        public enum INSTALL_LOCATION
        {
            INSTALL_AUTO
        }

        public static readonly AdbService Instance = new AdbService();

        private List<DeviceInfo> devices;

        /// <summary>
        /// adb's message for the last failed install.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// The code in the last failed install's "Failure [CODE]", or null.
        /// </summary>
        public string Error_Type { get; private set; }

        /// <summary>
        /// The phones that "adb devices" lists as ready; Install uses the first of them.
        /// </summary>
        public List<DeviceInfo> GetAvailableDevices()
        {
            devices = new List<DeviceInfo>();
            foreach (string line in RunAdb("devices").Split('\n'))
            {
                string[] parts = line.Trim().Split('\t');
                if (parts.Length == 2 && parts[1] == "device")
                {
                    devices.Add(new DeviceInfo(parts[0]));
                }
            }
            return devices;
        }

        public INSTALL_STATE Install(string path, bool reinstall, INSTALL_LOCATION location, bool forwardLock)
        {
            string output = RunAdb("-s " + devices[0].Serial + " install" + (reinstall ? " -r" : "") + (forwardLock ? " -l" : "") + " \"" + path + "\"").Trim();
            if (Regex.IsMatch(output, "^Success\\r?$", RegexOptions.Multiline))
            {
                Error = null;
                Error_Type = null;
                return INSTALL_STATE.INSTALL_SUCCESS;
            }
            Match failure = Regex.Match(output, ".*Failure \\[(\\w+)\\].*");
            Error = failure.Success ? failure.Value.Trim() : output;
            Error_Type = failure.Success ? failure.Groups[1].Value : null;
            return INSTALL_STATE.INSTALL_FAILED;
        }

        /// <summary>
        /// Runs adb and gives what it printed, standard output first.
        /// </summary>
        private static string RunAdb(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("adb", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process adb = Process.Start(info))
            {
                var error = adb.StandardError.ReadToEndAsync();
                string output = adb.StandardOutput.ReadToEnd();
                adb.WaitForExit();
                return output + error.Result;
            }
        }
    }
}
