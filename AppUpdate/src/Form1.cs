/*
 * Shows a borderless progress window while a background thread compares the locally recorded
 * version with the one reported by the cloud API, downloads and unpacks a newer package if they
 * differ, and then launches the main program. The constructor starts a one-second timer and the
 * worker thread together. The two share only the UpdateAchieved flag, which the worker sets when
 * it finishes and the timer polls in order to close the form. The progress bar advances on a timer
 * and does not track the download.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Configuration;
using Comm;
using PmsPlus;

namespace AppUpdate
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // With Step 10 and Maximum 100, the tick handler stops advancing at 90, so the bar
            // reaches 100 only when the update finishes.
            progressBar1.Value = 0;
            progressBar1.Maximum = 100;
            progressBar1.Step = 10;
            timer1.Enabled = true;
            timer1.Start();
            // Installer runs off the UI thread so the form keeps painting and the timer keeps
            // ticking during the download.
            Thread newThread = new Thread(new ThreadStart(Installer));
            newThread.Start();

        }

        /// <summary>
        /// Written by the worker thread and read by timer1_Tick on the UI thread; once it is true,
        /// the next tick closes the form.
        /// </summary>
        public bool UpdateAchieved = false;

        // The cloud API and the file host (AppUpdate.exe.config), by default the addresses in the code.
        static readonly string ApiURL = ConfigurationManager.AppSettings["ApiURL"] ?? " https://api.vendor.example/cc/";
        static readonly string FileURL = ConfigurationManager.AppSettings["FileURL"] ?? "http://files.vendor.example/";

        /// <summary>
        /// Reads the local version ("bbid") and registration code ("auth") from Setting.ini beside
        /// the executable, then queries the API with that code.
        /// </summary>
        public void Installer()
        {
            try
            {
                string str = string.Empty;
                string settingIniPath = Application.StartupPath + @"\Setting.ini";
                WriteLog.WriteLogMsg("setting路徑：" + settingIniPath);
                IniFile configIni = new IniFile(settingIniPath);

                string bbid = configIni.IniReadValue("Setting", "bbid");
                WriteLog.WriteLogMsg("本地版本号：" + bbid);
                string registerCode = "";

                registerCode = configIni.IniReadValue("Setting", "auth");

                //创建token
                PubCom.accessToken = getToken();
                // The return still runs the finally block, and since UpdateAchieved is false
                // there, the main program is started if its executable exists.
                if (String.IsNullOrEmpty(PubCom.accessToken))
                {
                    MessageBox.Show("获取toekn失败，请联系管理员");
                    Application.Exit();
                    return;
                }
                string url = ApiURL + "hardwarePlusInfo/hotelInfo?registerCode=" + registerCode;

                str = HttpRequest.HttpGet(url);
                //得到的字符串转化成Json对象
                JObject jsonAll = JObject.Parse(str);
                string code = jsonAll["code"].ToString();
                // A nonzero code starts the main program here and sets UpdateAchieved so that the
                // finally block does not start it a second time; execution still continues to the
                // version check.
                if (code != "0")
                {
                    string installDir = string.Empty;
                    installDir = Application.StartupPath;//安装目录 
                    string plusEXE = string.Empty;
                    plusEXE = Application.StartupPath + @"\PMSPlus.exe";//主程序
                    if (File.Exists(plusEXE))
                    {
                        Process p = null;
                        p = new System.Diagnostics.Process();

                        p.StartInfo.WorkingDirectory = installDir;
                        p.StartInfo.FileName = @"PMSPlus.exe";
                        p.Start();
                    }
                    UpdateAchieved = true;
                }

                // If "data" or "plusVersion" is missing, the resulting exception is logged by the
                // catch block, and the finally block still launches the program.
                string plusVersion = jsonAll["data"]["plusVersion"].ToString();

                // A plain string comparison, so any difference triggers a download; for example,
                // local "1.2" against remote "1.3".
                if (bbid != plusVersion)
                {
                    WriteLog.WriteLogMsg("setting路徑：" + settingIniPath);
                    // The version is prefixed directly to the archive name, so version 1.3 gives
                    // "1.3PMSPlus.zip".
                    string url_bbid = FileURL + "pms/plusMainProgram/" + plusVersion + "PMSPlus.zip"; //下载的安装包路径  
                    string saveFileName = Application.StartupPath + @"\PMSPlus.zip";//安装目录技下载后保存文件
                    DownFileHelper downFileHelper = new DownFileHelper();
                    string outStr = "";
                    downFileHelper.Download(url_bbid, saveFileName, out outStr);
                    // If Download or ZipToFile throws, the write below is skipped, so the old
                    // version stays recorded and the next run tries again.
                    downFileHelper.ZipToFile(Application.StartupPath + @"\PMSPlus.zip", Application.StartupPath, out outStr);

                    configIni.IniWriteValue("Setting", "bbid", plusVersion);
                }
            }
            catch (Exception ex)
            {
                WriteLog.WriteLogMsg("升级程序异常：" + ex.Message+ "stack: " +ex.StackTrace);
            }
            finally
            {
                string installDir = Application.StartupPath;//安装目录 
                string plusEXE = Application.StartupPath + @"\PMSPlus.exe";//主程序
                // Sets the flag on every path, including after exceptions, so the timer always
                // closes the form.
                if (File.Exists(plusEXE) && !UpdateAchieved)
                {
                    Process p = new Process();

                    p.StartInfo.WorkingDirectory = installDir;
                    p.StartInfo.FileName = @"PMSPlus.exe";
                    p.Start();
                }
                UpdateAchieved = true;
            }
        }


        /// <summary>
        /// File.AppendText creates the file if it is absent, and each call adds one line.
        /// </summary>
        public void writeBATFile(string path, string fileContent)
        {
            StreamWriter sw = File.AppendText(path);
            sw.WriteLine(fileContent);
            sw.Close();
        }

        /// <summary>
        /// Deleting first guarantees that the file is recreated empty.
        /// </summary>
        public void createBatFile(string filePath)
        {
            if (File.Exists(filePath))//如果存在删除
            {
                File.Delete(filePath);
            }
            if (!File.Exists(filePath))//创建新的bat文件
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);//创建写入文件，不存在则创建
                fs.Close();
            }
        }

        public static string getToken()
        {
            return HttpRequest.GetToken(ApiURL + "authorize/getToken");
        }

        /// <summary>
        /// Starting from 0, nine ticks reach 90, and the bar then holds there until UpdateAchieved
        /// becomes true.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (progressBar1.Value < progressBar1.Maximum - 10)
            {
                progressBar1.Value += progressBar1.Step;
            }
            if (UpdateAchieved)
            {
                Close();
                progressBar1.Value = 100;
                timer1.Stop();
            }
        }

        /// <summary>
        /// Stopping the timer prevents further ticks from running against a closing form.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            timer1.Stop();
            timer1.Enabled = false;
        }
    }
}
