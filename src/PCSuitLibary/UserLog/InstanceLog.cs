using System;
using System.IO;
using PCSuitLibary.CloudServer;

namespace PCSuitLibary.UserLog
{
    /// <summary>
    /// The user log: userlog.txt beside the program, a line an entry, its name and its JSON separated
    /// by a tab.
    /// </summary>
    public class InstanceLog
    {
        private static readonly InstanceLog instance = new InstanceLog();

        private readonly string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "userlog.txt");

        public static InstanceLog GetInstace()
        {
            return instance;
        }

        public void AddLog(LogDataItem item)
        {
            lock (this)
            {
                File.AppendAllText(logPath, item.name + "\t" + item.data + Environment.NewLine);
            }
        }
    }
}
