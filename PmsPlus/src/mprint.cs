/*
 * Prints a URL by rewriting PrintTool\cmd_java\javaPrint.bat with two lines. The first changes to
 * the bundled JDK bin folder and the second runs PrintClient.jar with the quoted URL. The batch
 * file is then run hidden and waited on. The return is 0 unless an exception occurs, which yields
 * 1 with strErr set.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace PmsPlus
{
    class mprint
    {

        public long PrintUrl(ref string strUrl, ref string strErr)
        {
            long lFlag = 0;
            try
            {
                string url = AppDomain.CurrentDomain.BaseDirectory + "PrintTool\\cmd_java\\javaPrint.bat";
                WriteLog.WriteLogMsg("bat路径：" + url);
                // The file is deleted first because writeBATFile appends; otherwise lines from
                // earlier prints would pile up and run again.
                if (File.Exists(url))
                {
                    File.Delete(url);
                }
                createBatFile(url);
                writeBATFile(url, "cd " + AppDomain.CurrentDomain.BaseDirectory + "PrintTool\\cmd_java\\jdk\\bin");
                WriteLog.WriteLogMsg("cd " + AppDomain.CurrentDomain.BaseDirectory + "PrintTool\\cmd_java\\jdk\\bin");
                // For example ab"c%d becomes "abc%%d", which the batch receives as one argument.
                string urlArg = QuoteBatArg(strUrl);
                writeBATFile(url, "java -jar dependency\\PrintClient.jar " + urlArg);
                WriteLog.WriteLogMsg("java -jar dependency\\PrintClient.jar " + urlArg);
                using Process p = new Process();
                string pathString = AppDomain.CurrentDomain.BaseDirectory + "PrintTool\\cmd_java\\";
                p.StartInfo.WorkingDirectory = pathString;
                p.StartInfo.FileName = "JavaPrint.bat";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.Start();
                // Blocks until the batch and its java run finish; lFlag stays 0 whatever exit code
                // they return.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                strErr = ex.Message;
                lFlag = 1;
                return lFlag;
            }
            return lFlag;
        }

        /// <summary>
        /// 将参数作为单个批处理参数写入，避免命令注入
        /// </summary>
        private static string QuoteBatArg(string value)
        {
            // Quotes are removed so the value cannot close its surrounding quotes, CR/LF so it
            // stays on one line, and % is doubled so batch variable expansion does not apply.
            string safe = (value ?? string.Empty).Replace("\"", "").Replace("\r", "").Replace("\n", "").Replace("%", "%%");
            return "\"" + safe + "\"";
        }

        public void writeBATFile(String path, String fileContent)
        {
            // File.AppendText creates the file if needed and appends one line; the writer is
            // closed at once so the next call can reopen it.
            StreamWriter sw = File.AppendText(path);
            sw.WriteLine(fileContent);
            sw.Close();
        }
        public void createBatFile(string filePath)
        {
            // Only creates an empty file when none exists; an existing file is left untouched.
            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
        }
    }
}
