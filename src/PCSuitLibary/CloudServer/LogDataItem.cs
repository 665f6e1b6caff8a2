namespace PCSuitLibary.CloudServer
{
    /// <summary>
    /// One user-log entry: the name of what is logged and its data.
    /// </summary>
    public class LogDataItem
    {
        public string name;
        public string data;

        public LogDataItem(string name, string data)
        {
            this.name = name;
            this.data = data;
        }
    }
}
