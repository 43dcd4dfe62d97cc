/*
 * Appends timestamped lines to a single log file. The constructor creates the file's parent
 * directory if it is missing. Each log call opens the file, writes one line and closes it again,
 * so no handle stays open between calls.
 */
using System;
using System.IO;

namespace IdWelnoBex
{
	public class Log
	{
		private string logFile;
		private StreamWriter writer;
		private FileStream fileStream;

		public Log(string fileName)
		{
			logFile = fileName;
			CreateDirectory(logFile);
		}

		/// <summary>
		/// 写日志到文件，每行前加时间
		/// </summary>
		public void log(string info)
		{
			try
			{
				FileInfo file = new FileInfo(logFile);
				// A missing file is created; an existing one is opened for append, so earlier
				// lines are kept.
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
				// DateTime.Now.ToString() follows the current culture, so the timestamp format
				// depends on machine settings.
				writer.WriteLine(DateTime.Now.ToString() + ": " + info);
			}
			finally
			{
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
