/*
 * Appends framed entries to a daily file PMSLog\yyyy-MM-dd.log under the application base
 * directory, creating the folder on each call if it is missing. Each entry is a line of asterisks,
 * the message, a "时间：" timestamp line, another line of asterisks and a blank line. WriteLogMsg
 * opens the file with shared read/write access and retries once on IOException. WriteLogMsgEx uses
 * File.AppendText, and its retry has no inner catch, so a second IOException reaches the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace IdSydeDor
{
    public class WriteLog
    {
        public static void WriteLogMsg(string msg)
        {
            FileStream fs = null;
            StreamWriter sw = null;
            // Checked on every call, so a deleted folder is recreated on the next entry.
            string logDir = AppDomain.CurrentDomain.BaseDirectory + "PMSLog";
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            // The date comes from DateTime.Now when the path is built, so an entry written at
            // midnight goes to the file of the moment the path was formed.
            string strLogFile = AppDomain.CurrentDomain.BaseDirectory + "PMSLog\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            try
            {
                // FileMode.Append creates the file if it does not exist. FileShare.ReadWrite lets
                // other open handles keep reading and writing while this entry is added.
                fs = new FileStream(strLogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                sw = new StreamWriter(fs, System.Text.Encoding.UTF8);

                sw.WriteLine("******************************************************************************************************************************************************");
                sw.WriteLine(msg);
                sw.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.WriteLine("******************************************************************************************************************************************************");
                sw.WriteLine();

                // The writer is flushed before the stream, so its buffered text reaches the stream
                // before the stream is flushed to disk.
                sw.Flush();
                fs.Flush();
                sw.Close();
                sw.Dispose();
                fs.Close();
                fs.Dispose();
            }
            catch (IOException ex) // 说明文件正在被使用
            {
                // On IOException the file is opened once more and the exception message is written
                // in place of msg; if that fails too, the entry is dropped.
                try
                {
                    // fs is null if the first open failed; otherwise the earlier handle is closed
                    // before the file is opened again.
                    fs?.Close();
                    fs = new FileStream(strLogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    sw = new StreamWriter(fs, System.Text.Encoding.UTF8);

                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine("异常：" + ex.Message);
                    sw.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine();

                    sw.Flush();
                    fs.Flush();
                    sw.Close();
                    sw.Dispose();
                    fs.Close();
                    fs.Dispose();
                }
                catch (IOException)
                {
                }
            }
        }
        /// <summary>
        /// Writes the same framed entry through File.AppendText, which creates the file if it is
        /// missing and writes UTF-8.
        /// </summary>
        public static void WriteLogMsgEx(string msg)
        {
            string logDir = AppDomain.CurrentDomain.BaseDirectory + "PMSLog";
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            string strLogFile = AppDomain.CurrentDomain.BaseDirectory + "PMSLog\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            try
            {
                using (StreamWriter sw = File.AppendText(strLogFile))
                {
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine(msg);
                    sw.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine();

                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (IOException ex) // 说明文件正在被使用
            {
                // This retry is not guarded, so a second IOException propagates. Exceptions other
                // than IOException are not caught in either method.
                using (StreamWriter sw = File.AppendText(strLogFile))
                {
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine("异常：" + ex.Message);
                    // "yyy" prints the year with at least three digits, so a four-digit year
                    // prints the same as with "yyyy".
                    sw.WriteLine("时间：" + DateTime.Now.ToString("yyy-MM-dd HH:mm:ss"));
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine();

                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                }
            }
        }
    }
}
