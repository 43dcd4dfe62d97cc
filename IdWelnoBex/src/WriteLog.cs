/*
 * Appends log entries to a file for each day, named yyyy-MM-dd.log, in a PMSLog folder under the
 * application base directory, and creates the folder first if it is missing. Both methods write
 * the same block: a line of asterisks, the message, a "时间：" line with the local time to the
 * second, another line of asterisks and a blank line. WriteLogMsg opens its own FileStream with
 * FileShare.ReadWrite and, on an IOException, writes the exception message instead, swallowing a
 * second failure. WriteLogMsgEx uses File.AppendText and retries the same way, but a second
 * failure reaches the caller. Neither method takes a lock.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace IdWelnoBex
{
    public class WriteLog
    {
        /// <summary>
        /// 将异常信息写入日志文件
        /// </summary>
        /// <param name="msg">异常信息</param>
        public static void WriteLogMsg(string msg)
        {
            // Declared outside the try so the catch can close the stream when opening succeeded
            // but a later write failed.
            FileStream fs = null;

            //系统必须具有对指定目录的读取权限才能执行此过程。

            string basepath = System.AppDomain.CurrentDomain.BaseDirectory + "PMSLog";
            // The folder check and creation sit outside the try, so a failure here goes straight
            // to the caller with no log entry.
            if (!System.IO.Directory.Exists(basepath))
            {
                System.IO.Directory.CreateDirectory(basepath);
            }

            // The day comes from DateTime.Now at the time of the call, so a call at 23:59 and one
            // at 00:01 land in two different files.
            string filepath = System.AppDomain.CurrentDomain.BaseDirectory + @"PMSLog\" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";//设定文件路径

            try
            {
                // Append creates the file if it is missing and positions at its end. ReadWrite
                // sharing lets other handles, such as a second logger or a viewer, keep the file
                // open meanwhile.
                fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                //FileMode.Append：文件存在，打开文件，并在文件尾部追加；如果文件不存在，创建新文件。总之，写入所有的数据都追加在文件尾部。
                //FileAccess.Write 只写，允许对文件执行写访问。但是如果用FileMode.Append，则只能用FileAccess.Write。
                StreamWriter writer = new StreamWriter(fs, Encoding.UTF8);
                writer.WriteLine("******************************************************************************************************************************************************");
                writer.WriteLine(msg);
                writer.WriteLine("时间：" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                writer.WriteLine("******************************************************************************************************************************************************");
                writer.WriteLine();
                // The writer is flushed before the stream so its buffered text has been handed to
                // the FileStream before the stream flushes to disk.
                writer.Flush();
                fs.Flush();

                writer.Close();
                writer.Dispose();
                fs.Close();
                fs.Dispose();
            }
            catch (IOException ex)
            {
                // Writes the IOException text in place of the message, in the same file opened
                // again; if that fails too, the entry is dropped.
                try
                {
                    // Releases the handle from the first attempt before reopening; fs is still
                    // null here when the FileStream constructor itself threw.
                    fs?.Close();
                    fs = new FileStream(filepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    //FileMode.Append：文件存在，打开文件，并在文件尾部追加；如果文件不存在，创建新文件。总之，写入所有的数据都追加在文件尾部。
                    //FileAccess.Write 只写，允许对文件执行写访问。但是如果用FileMode.Append，则只能用FileAccess.Write。
                    StreamWriter writer = new StreamWriter(fs, Encoding.UTF8);
                    writer.WriteLine("******************************************************************************************************************************************************");
                    // Only the exception text is written here; the caller's original msg is not
                    // included in this entry.
                    writer.WriteLine("异常：" + ex.Message);
                    writer.WriteLine("时间：" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    writer.WriteLine("******************************************************************************************************************************************************");
                    writer.WriteLine();
                    writer.Flush();
                    fs.Flush();

                    writer.Close();
                    writer.Dispose();
                    fs.Close();
                    fs.Dispose();
                }
                catch (IOException)
                {
                }
            }

        }

        /// <summary>
        /// 将异常信息写入日志文件
        /// </summary>
        /// <param name="msg">异常信息</param>
        public static void WriteLogMsgEx(string msg)
        {
            string basepath = System.AppDomain.CurrentDomain.BaseDirectory + "PMSLog";
            if (!System.IO.Directory.Exists(basepath))
            {
                System.IO.Directory.CreateDirectory(basepath);
            }

            string filepath = System.AppDomain.CurrentDomain.BaseDirectory + @"PMSLog\" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".log";//设定文件路径

            try
            {
                // File.AppendText creates the file if needed and appends UTF-8 text. The using
                // block disposes the writer even when a write throws, which lets the catch reopen
                // the same file.
                using (StreamWriter sw = File.AppendText(filepath))//StreamWriter是写入文本数据的，它的基础流是FileStream，流是自动打开的。 
                {
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine(msg);
                    sw.WriteLine("时间：" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine();
                    sw.Flush();

                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (IOException ex)
            {
                // This retry is not wrapped in its own try, so an IOException here propagates to
                // the caller, unlike the inner catch in WriteLogMsg.
                using (StreamWriter sw = File.AppendText(filepath))//StreamWriter是写入文本数据的，它的基础流是FileStream，流是自动打开的。 
                {
                    sw.WriteLine("******************************************************************************************************************************************************");
                    sw.WriteLine("异常：" + ex.Message);
                    sw.WriteLine("时间：" + System.DateTime.Now.ToString("yyy-MM-dd HH:mm:ss"));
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
