using System;
using System.IO;

// AppUpdate's own small classes under the names the shared PMSPlus sources use.
namespace PmsPlus
{
    /// <summary>
    /// 日志：追加到程序目录下 PMSLog\yyyy-MM-dd.log（按天一个文件）
    /// </summary>
    public class WriteLog
    {
        public static void WriteLogMsg(string msg)
        {
            string logDir = AppDomain.CurrentDomain.BaseDirectory + "PMSLog";
            Directory.CreateDirectory(logDir);
            File.AppendAllText(logDir + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + msg + Environment.NewLine);
        }
    }

    class PubCom
    {
        public static string accessToken = string.Empty;
    }
}
