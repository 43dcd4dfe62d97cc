using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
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
            string dir = Path.Combine(Path.GetTempPath(), "pms_update_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Pms.Repo + "001_AppUpdate/bin/Debug"))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(dir, "Setting.ini"), "[Setting]\nbbid=1.0\nauth=ABC123\n");
            string config = Path.Combine(dir, "AppUpdate.exe.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace(" https://api.vendor.example/cc/", api + "cc/").Replace("http://files.vendor.example/", api));
            var results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "PMSPlus.exe") },
                "class P { static void Main() { System.IO.File.WriteAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started.txt\", \"\"); } }");
            Assert.False(results.Errors.HasErrors);
            var update = Process.Start(new ProcessStartInfo("mono", "AppUpdate.exe") { WorkingDirectory = dir, UseShellExecute = false });
            Assert.True(update.WaitForExit(60000), "the form closes");
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "started.txt")); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(Path.Combine(dir, "started.txt")), "PMSPlus.exe is started");
            return File.ReadAllText(Path.Combine(dir, "PMSLog", DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
        }

        [Fact]
        public void RefusedRegistrationStartsPMSPlus()
        {
            InDomain.Run(() =>
            {
                string log = RunAppUpdate(Pms.StartCloud(out string cloudLog));
                Assert.Contains("本地版本号：1.0", log);
                Assert.DoesNotContain("HttpPostFrom error", log);
            });
        }

        [Fact]
        public void WithoutTheCloudItLogsAndStartsPMSPlus()
        {
            InDomain.Run(() =>
            {
                string log = RunAppUpdate("http://127.0.0.1:9/");
                Assert.Contains("HttpPostFrom error", log);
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
            });
        }
    }
}
