using System;
using System.IO;
namespace PmsPlus.mainService
{
    public class MyTraceListener : System.Diagnostics.TraceListener
    {
        private readonly string baseLogName;

        public MyTraceListener(string  baseLogName)
        {
            this.baseLogName = baseLogName;
        }

        public override void Write(string message)
        {
            File.AppendAllText(GetLogPath(), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                             + "    " + message);
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }
        /// <summary>
        /// 获取日志文件路径
        /// </summary>
        /// <returns></returns>
        private string GetLogPath()
        {
            string logDir = Environment.CurrentDirectory + @"\" + "logs";
            string logPath = string.Format(@"{0}\{1}_{2:yyyy_MM_dd}.log", logDir, baseLogName, DateTime.Now);
            if (!File.Exists(logPath))
            {
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);
                File.Create(logPath).Close();
            }
            return logPath;
        }
    }
}
