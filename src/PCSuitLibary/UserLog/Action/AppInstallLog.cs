namespace PCSuitLibary.UserLog.Action
{
    /// <summary>
    /// One install attempt as the user log records it, serialized to JSON.
    /// </summary>
    public class AppInstallLog
    {
        public enum InstallType
        {
            APP
        }

        public enum InstallSource
        {
            ANDROID
        }

        public string error_string;
        public string error_type;
        public bool success;
        public InstallType install_type;
        public InstallSource source;
        public bool canceled;

        /// <summary>
        /// The name the entry is logged under.
        /// </summary>
        public string GetClassName()
        {
            return GetType().Name;
        }
    }
}
