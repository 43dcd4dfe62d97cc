/*
 * A trace listener that appends each message, prefixed with the local time, to a per-day log file
 * in a logs folder under the current directory, creating the folder and file when they are absent.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace PrileLia
{
    public class MyTraceListener : TraceListener
    {
        private readonly string baseLogName;
        // log file per day

        public MyTraceListener(string baseLogName)
        {
            this.baseLogName = baseLogName;
        }

        public override void Write(string message)
        {
            string filename=GetLogPath();
            File.AppendAllText(filename, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss    ") +message);
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        private string GetLogPath()
        {
            string dir=System.Environment.CurrentDirectory+"\\logs";
            // The path is rebuilt on each write from the current date in yyyy_MM_dd form, so
            // messages after local midnight go to a new file named baseLogName_ followed by that
            // date.
            string path= string.Format(@"{0}\{1}_{2:yyyy_MM_dd}.log", dir, baseLogName, DateTime.Now);
            if (!File.Exists(path))
            {
                if (!File.Exists(dir))
                    Directory.CreateDirectory(dir);
                File.Create(path).Close();
            }
            return path;
        }
    }
}
