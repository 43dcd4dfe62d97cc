/*
 * Downloads a remote file over HTTP into a local path after checking its size, and unpacks a zip
 * into a directory while keeping nested entries under it. Download first calls GetInfo, which
 * scales the reported length through GetSize. A zero size or a failed probe counts as a missing
 * file, and this check runs before any local file is opened. ZipToFile reads entries one at a time
 * and asks IsInsideFolder whether each nested target stays under the root. Com holds a static path
 * list that FolderHelp appends to.
 */
using System;
using System.Collections.Generic;
 
using System.Net;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;

namespace  PmsPlus
{
    /// <summary>
    /// 电脑锁自动升级dll文件
    /// </summary>
    class Com
    {
        /// <summary>
        /// Static and unsynchronized, so every caller shares one list; nothing here clears it, so
        /// repeated scans append duplicate paths.
        /// </summary>
        public static List<string> fileList= new List<string>();
    }

    public class DownFileHelper
    {


        #region Http方式下载文件
        /// <summary>
        /// Http方式下载文件
        /// </summary>
        /// <param name="url">文件下载路径</param>
        /// <param name="localfile">本地保存路径</param>
        /// <returns></returns>

        public bool Download(string url, string localfile, out string message)
        {
            message = string.Empty;
            bool flag = false;//标记是否下载成功  
            long startPosition = 0;     // 上次下载的文件起始位置  
            FileStream writeStream;     // 写入本地文件流  
            string fileSize;
            try
            {
                // GetInfo sends a full request just to read the length. Only a WebException maps
                // to the "无法检测" sentinel; other failures, such as a malformed URL, propagate to
                // the caller.
                fileSize = GetInfo(url);
            }
            catch (WebException)
            {
                fileSize = "无法检测";
            }
            if (fileSize == "无法检测" || Convert.ToDouble(fileSize) <= 0)
            {
                message = "远程文件不存在";
                MessageBoxZ.MessageBox(message);
                return false;
            }
            // 判断要下载的文件是否存在  
            if (File.Exists(localfile))
            {
                // Both branches open a fresh file and start at 0, so every call rewrites the whole
                // file rather than resuming.
                File.Delete(localfile);
                writeStream = new FileStream(localfile, FileMode.Create);//打开本地文件  
                startPosition = 0;
            }
            else
            {
                writeStream = new FileStream(localfile, FileMode.Create);//打开本地文件  
                startPosition = 0;
            }
            try
            {

                HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                if (startPosition > 0)
                {
                    myRequest.AddRange((int)startPosition);//设置Range值,定义远程文件读取位置    
                }

                using Stream readStream = myRequest.GetResponse().GetResponseStream();

                // Copies in 512-byte chunks until Read returns 0 at the end of the response body.
                byte[] btArray = new byte[512];//缓冲区   
                int contentSize = readStream.Read(btArray, 0, btArray.Length);//循环取缓冲区中的数据到流里      
                while (contentSize > 0)
                {
                    writeStream.Write(btArray, 0, contentSize);//写入本地文件  
                    contentSize = readStream.Read(btArray, 0, btArray.Length);//循环取流中数据到缓冲区      
                }
                writeStream.Close();//关闭文件流,释放资源      
                flag = true;
            }
            catch (Exception err)
            {
                // Any failure lands here, including an HTTP error status, which GetResponse raises
                // as a WebException; the partly written local file stays on disk.
                writeStream.Close();
                Trace.Write("Http方式下载文件失败：" + err.Message);
                message = "下载数据文件失败：" + err.Message;
                MessageBoxZ.MessageBox(message);
                flag = false;
            }

            return flag;
        }
        #endregion

      
        #region 得到文件长度
        /// <summary>
        /// 得到文件长度
        /// </summary>
        /// <param name="URL"></param>
        /// <returns></returns>
        public string GetInfo(string URL)
        {
            string info = "";
            long Length = 0;
            // The scheme match ignores case; any other scheme, such as a local path, yields the
            // sentinel string instead of throwing.
            if (URL.ToLower().StartsWith("https://") || URL.ToLower().StartsWith("http://"))
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(URL);
                // MaximumResponseHeadersLength counts kilobytes, so headers over 4 KB make
                // GetResponse throw; at most four redirects are followed.
                myRequest.MaximumAutomaticRedirections = 4;
                myRequest.MaximumResponseHeadersLength = 4;
                myRequest.Credentials = CredentialCache.DefaultCredentials;
                // This is a plain GET, closed as soon as the headers are read; ContentLength is -1
                // when the server sends no length.
                HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse();
                Length = myResponse.ContentLength;
                myResponse.Close();
                info += (GetSize(Length));
            }
            else if (URL.ToLower().StartsWith("ftp://"))
            {
                FtpWebRequest myRequest = (FtpWebRequest)WebRequest.Create(URL);
                // The FTP SIZE command reports the length in ContentLength without transferring
                // the file.
                myRequest.Method = "SIZE";
                myRequest.UseBinary = true;
                FtpWebResponse myResponse = (FtpWebResponse)myRequest.GetResponse();
                Stream myStream = myResponse.GetResponseStream();
                Length = myResponse.ContentLength;
                myStream.Close();
                myResponse.Close();
                info += (GetSize(Length));
            }
            else
            {
                info += ("无法检测");
            }

            return info;
        }
        #endregion

        #region 文件大小换算
        /// <summary>
        /// 文件大小换算
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        public string GetSize(long L)
        {
            float length;
            // Picks the largest unit the value reaches, but appends no unit: 2,048 bytes gives
            // "2.00" (KB), 1,572,864 gives "1.50" (MB) and 3,221,225,472 gives "3.00" (GB).
            if (L >= 1024L * 1024 * 1024)
            {
                length = L / (1.0f * 1024 * 1024 * 1024);
            }
            else if (L >= 1024 * 1024)
            {
                length = L / (1.0f * 1024 * 1024);
            }
            else
            {
                // Anything below 1 MB, including 0 and negative lengths, is expressed in KB.
                length = L / (1.0f * 1024);
            }
            return length.ToString("0.00");
        }
        #endregion

        #region 从Http头得到文件大小
        /// <summary>
        /// 从Http头得到文件大小
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private long GetHttpLength(string url)
        {
            long length = 0;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(url);
                HttpWebResponse myRes = (HttpWebResponse)myReq.GetResponse();
                // Only a 200 response supplies a length, which may be -1 if the server sent none;
                // any other status or an exception returns 0.
                if (myRes.StatusCode == HttpStatusCode.OK)
                {
                    length = myRes.ContentLength;
                }
                myRes.Close();
                return length;
            }
            catch (Exception err)
            {
                Trace.Write("从文件头得到远程文件的长度出现错误：" + err.Message);
                return length;
            }
        }
        #endregion

        /// <summary>
        /// Returns false with the exception text in message on any failure. Nested entries that
        /// would land outside the root are skipped, not treated as errors.
        /// </summary>
        public bool ZipToFile(string zipName, string fileDirName, out string message)
        {
            message = string.Empty;
            try
            {
                using ZipInputStream s = new ZipInputStream(System.IO.File.Open(zipName.Trim(), System.IO.FileMode.Open, System.IO.FileAccess.Read));
                ZipEntry theEntry;
                string paths = " ";
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string filePath = fileDirName;//定义解压路径    
                    string rootDir = fileDirName;
                    // paths is the entry's directory part and fileName its last segment; a
                    // directory entry such as "lib/" has an empty file name and is skipped
                    // entirely.
                    paths = Path.GetDirectoryName(theEntry.Name);



                    string fileName = Path.GetFileName(theEntry.Name);

                    if (!string.IsNullOrEmpty(fileName))
                    {
                        if (string.IsNullOrEmpty(paths))
                        {
                            if (!Directory.Exists(filePath))
                            {
                                 Directory.CreateDirectory(filePath);
                            }
                        }
                        else
                        {
                            filePath = filePath + "\\" + paths;
                            // Every "\Package" occurrence is removed from both target and root.
                            // With fileDirName "C:\App\Package", the entry "lib\a.dll" goes to
                            // "C:\App\lib\a.dll" and is checked against "C:\App".
                            if ((filePath).Contains("\\Package"))
                            {
                                filePath = filePath.Replace("\\Package", "");
                                rootDir = fileDirName.Replace("\\Package", "");
                            }

                            // An entry such as "..\..\x.dll" resolves above rootDir and is passed
                            // over.
                            if (!IsInsideFolder(rootDir, filePath + "\\" + fileName))
                            {
                                continue;
                            }

                            if (!Directory.Exists(filePath))
                            {
                                Directory.CreateDirectory(filePath);
                            }
                        }

                        // A file whose name contains "Setting" (case-sensitive) is never written,
                        // so an existing local file such as Setting.ini keeps its contents.
                        if (fileName != String.Empty && !fileName.Contains("Setting"))
                        {
                            //创建输出文件
                            using FileStream streamWriter = File.Create(filePath + "\\" + fileName);
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // A zero-length entry still gets an empty file; the loop exits
                                // before reading.
                                if (theEntry.Size == 0)
                                {
                                    break;
                                }
                                // ZipInputStream.Read returns 0 at the end of the current entry,
                                // not of the archive, which ends this loop before the next
                                // GetNextEntry.
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.Write("解压过程出现异常：" + ex.Message);
                message = "解压过程出现异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Decides containment by comparing fully resolved paths as text, ignoring case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string target)
        {
            // '\\' is read as this system's separator, so that ".." parts resolve here too.
            char sep = Path.DirectorySeparatorChar;
            // The trailing separator keeps a sibling such as "C:\AppX\a" from matching the root
            // "C:\App"; an empty baseDir stands for the filesystem root.
            string root = Path.GetFullPath((string.IsNullOrEmpty(baseDir) ? "\\" : baseDir).Replace('\\', sep)).TrimEnd(sep) + sep;
            return Path.GetFullPath(target.Replace('\\', sep)).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }

}
