/*
 * Appends timestamped message blocks to one log file per day in a PMSLog folder under the
 * application base directory. WriteLogMsg and WriteLogMsgEx share the folder, the file name and
 * the block layout: a star line, the message, the time, another star line and a blank line. They
 * differ in how the file is opened. They also differ in what happens when the error fallback
 * itself hits an IOException.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;


namespace IJinlun_new
{
    /// <summary>
    /// Both methods are static and keep no state between calls; each opens, writes and closes the
    /// file on its own.
    /// </summary>
    public class WriteLog
    {
        /// <summary>
        /// 写文件日志方法WriteLogMsg(要记录的信息); 
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteLogMsg(string msg)
        {
           

            FileStream fs = null;
            StreamWriter sw = null;
          
            // Directory creation sits outside the try, so a failure there reaches the caller
            // instead of being logged.
            string pathUrl = AppDomain.CurrentDomain.BaseDirectory + @"PMSLog";
            if (!Directory.Exists(pathUrl))
            {
                Directory.CreateDirectory(pathUrl);
            }
            // The file name is the current date in yyyy-MM-dd form, so every call on one day goes
            // to the same file and a new file starts after midnight.
            string path = AppDomain.CurrentDomain.BaseDirectory + @"PMSLog\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            try
            {
               
                // Append creates the file when it is missing and writes at its end;
                // FileShare.ReadWrite lets other handles read or write the same file while this
                // one is open.
                fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
                sw.WriteLine("******************************************************************************************************************************************************");
                sw.WriteLine(msg);//写入内容
                sw.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sw.WriteLine("******************************************************************************************************************************************************");
                sw.WriteLine();//写空行
                sw.Flush();
                fs.Flush();
                sw.Close();//关闭此实例
                sw.Dispose();
                fs.Close();
                fs.Dispose();
                return;
            }
            catch (IOException e)//捕捉IO异常
            {
                // The fallback reopens the same file; if that fails too, the entry is dropped.
                try
                {
                    // The first stream is closed before reopening so its handle no longer holds
                    // the file; the fallback writes the exception message in place of msg.
                    fs?.Close();
                    fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    sw = new StreamWriter(fs, System.Text.Encoding.UTF8);
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine("异常：" + e.Message);
                    sw.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine();//写空行
                    sw.Flush();
                    fs.Flush();
                    sw.Close();//关闭此实例
                    sw.Dispose();
                    fs.Close();
                    fs.Dispose();
                }
                catch (IOException)
                {
                }
                return;
            }
        }
        
        /// <summary>
        /// 写文件日志方法WriteLogMsgEx(要记录的信息); 
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteLogMsgEx(string msg)
        {
            string pathUrl = AppDomain.CurrentDomain.BaseDirectory + @"PMSLog";
            if (!Directory.Exists(pathUrl))
            {
                Directory.CreateDirectory(pathUrl);
            }
            string path = AppDomain.CurrentDomain.BaseDirectory + @"PMSLog\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            try
            {
                    // File.AppendText opens the file for UTF-8 appending and creates it if needed;
                    // unlike WriteLogMsg it keeps the library's default sharing.
                    using (StreamWriter sw1 = File.AppendText(path))//创建StreamWriter实例
                    {
                        sw1.WriteLine("******************************************************************************************************************************************************");
                        sw1.WriteLine(msg);//写入内容
                        sw1.WriteLine("时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        sw1.WriteLine("******************************************************************************************************************************************************");
                        sw1.WriteLine();//写空行
                        sw1.Flush();
                        sw1.Close();//关闭此实例
                        sw1.Dispose();
                    }
                return;
            }
            catch (IOException e)//捕捉IO异常
            {
                // This fallback has no inner catch, so an IOException here propagates to the
                // caller instead of being dropped.
                using (StreamWriter sw2 = File.AppendText(path))//创建StreamWriter实例
               {
                   sw2.WriteLine("******************************************************************************************************************************************************");
                   sw2.WriteLine("异常：" + e.Message);
                   sw2.WriteLine("时间：" + DateTime.Now.ToString("yyy-MM-dd HH:mm:ss"));
                   sw2.WriteLine("******************************************************************************************************************************************************");
                   sw2.WriteLine();//写空行
                   sw2.Flush();
                   sw2.Close();//关闭此实例
                   sw2.Dispose();
               }
                return;
            }
        }
    }
}
