using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PmsPlus;
using Xunit;

namespace Tests
{
    /// <summary>AppUpdate.exe run as a user starts it, and the update download behind the licence check.</summary>
    public class AppUpdateTests
    {
        /// <summary>Lays AppUpdate out in a new folder with Setting.ini and a PMSPlus.exe that notes its start; runs it against api.</summary>
        static string RunAppUpdate(string api)
        {
            string dir = Pms.CopyOfBuild("AppUpdate/bin/Debug");
            File.WriteAllText(Path.Combine(dir, "Setting.ini"), "[Setting]\nbbid=1.0\nauth=ABC123\n");
            string config = Path.Combine(dir, "AppUpdate.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(" https://api.vendor.example/cc/", api + "cc/").Replace("http://files.vendor.example/", api));
            var results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "PMSPlus.exe") },
                "class P { static void Main() { System.IO.File.AppendAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started.txt\", \"1\"); } }");
            Assert.False(results.Errors.HasErrors);
            var update = Process.Start(new ProcessStartInfo("mono", "AppUpdate.exe") { WorkingDirectory = dir, UseShellExecute = false });
            Assert.True(update.WaitForExit(60000), "the form closes");
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started.txt")); i++) System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal("1", File.ReadAllText(Path.Combine(dir, "started.txt")));
            return File.ReadAllText(Path.Combine(dir, "PMSLog", DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
        }

        [Fact]
        public void RefusedRegistrationStartsPMSPlus()
        {
            InDomain.Run(() =>
            {
                string log = RunAppUpdate(Pms.StartCloud(out string cloudLog));
                Assert.Contains("本地版本号：1.0", log);
                Assert.DoesNotContain("HttpPostForm error", log);
            });
        }

        [Fact]
        public void WithoutTheCloudItLogsAndStartsPMSPlus()
        {
            InDomain.Run(() =>
            {
                string log = RunAppUpdate("http://127.0.0.1:9/");
                Assert.Contains("HttpPostForm error", log);
                Assert.Contains("升级程序异常", log);
            });
        }

        [Fact]
        public void DownloadsAndUnpacksTheUpdate()
        {
            InDomain.Run(() =>
            {
                string files = Path.Combine(Path.GetTempPath(), "pms_files_" + Guid.NewGuid().ToString("N"));
                string dest = Path.Combine(files, "install", "app");
                Directory.CreateDirectory(dest);
                using (var zip = ZipFile.Open(Path.Combine(files, "2.0PMSPlus.zip"), ZipArchiveMode.Create))
                {
                    foreach (string name in new[] { "a.txt", "Setting.ini", "Package/b.txt", "sub/c.txt", "../evil.txt" })
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8)) writer.Write(name);
                    }
                }
                string cloud = Pms.StartCloud(out string cloudLog, files);
                var helper = new DownFileHelper();
                string zipFile = Path.Combine(dest, "PMSPlus.zip");
                Assert.True(helper.Download(cloud + "pms/plusMainProgram/2.0PMSPlus.zip", zipFile, out string message), message);
                Assert.True(helper.ZipToFile(zipFile, dest, out message), message);
                Assert.Equal("a.txt", File.ReadAllText(Path.Combine(dest, "a.txt")));
                Assert.Equal("Package/b.txt", File.ReadAllText(Path.Combine(dest, "b.txt")));
                Assert.Equal("sub/c.txt", File.ReadAllText(Path.Combine(dest, "sub", "c.txt")));
                Assert.False(File.Exists(Path.Combine(dest, "Setting.ini")));
                Assert.False(File.Exists(Path.Combine(files, "install", "evil.txt")));

                // the unpacked files are listed once each
                Type folderHelp = typeof(DownFileHelper).Assembly.GetType("PmsPlus.FolderHelp");
                object lister = Activator.CreateInstance(folderHelp);
                folderHelp.GetField("theFolder").SetValue(lister, new DirectoryInfo(dest));
                folderHelp.GetMethod("getAllFilePathName").Invoke(lister, new[] { lister });
                var listed = (List<string>)typeof(DownFileHelper).Assembly.GetType("PmsPlus.Com").GetField("fileList").GetValue(null);
                Assert.Equal(new[] { "PMSPlus.zip", "a.txt", "b.txt", "c.txt" }, listed.Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));

                // a file the host does not have: false and the message, once its message box is closed
                new Thread(() =>
                {
                    for (int i = 0; i < 100 && Application.OpenForms.Count == 0; i++) Thread.Sleep(100);
                    Form box = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                    box?.BeginInvoke((Action)box.Close);
                }) { IsBackground = true }.Start();
                Assert.False(helper.Download(cloud + "pms/plusMainProgram/3.0PMSPlus.zip", zipFile, out message));
                Assert.Equal("远程文件不存在", message);
            });
        }
    }
}
