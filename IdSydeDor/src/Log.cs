/*
 * Appends timestamped lines to the file named when the instance is built. Its parent directory is
 * created once, in the constructor. Each log call opens the file, writes one line and closes it,
 * so no handle stays open between calls.
 */
using System;
using System.Linq;
using System.IO;

namespace IdSydeDor
{
    public class Log
    {
        private string logFile;
        private StreamWriter writer;
        private FileStream fileStream = null;
        public Log(string fileName)
        {
            logFile = fileName;
            // The directory is created only here, so it is not recreated if it is removed later.
            CreateDirectory(logFile);
        }
        public void log(string info)
        {
            try
            {
                FileInfo file = new FileInfo(this.logFile);
                // A missing file is created; an existing one is opened in append mode so earlier
                // lines stay.
                if (!file.Exists)
                {
                    fileStream = file.Create();
                    writer = new StreamWriter(fileStream);
                }
                else
                {
                    fileStream = file.Open(FileMode.Append, FileAccess.Write);
                    writer = new StreamWriter(fileStream);
                }
                // DateTime.Now.ToString() follows the current culture, so the timestamp format can
                // differ between machines.
                writer.WriteLine(DateTime.Now.ToString() + ": " + info);
            }
            finally
            {
                // Closing on every call releases the file right away for other writers.
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }
        public void CreateDirectory(string infoPath)
        {
            DirectoryInfo parent = Directory.GetParent(infoPath);
            if (!parent.Exists)
            {
                parent.Create();
            }
        }
    }
}
