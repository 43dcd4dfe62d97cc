using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>WindowsFormsApp1's four buttons, clicked on its form, against the lock-device stand-in.</summary>
    public class WindowsFormsApp1Tests
    {
        static string Click(string button)
        {
            using (var form = new WindowsFormsApp1.Form1())
            {
                form.Show();
                ((Button)form.Controls[button]).PerformClick();
                return form.Controls["richTextBox1"].Text;
            }
        }

        static Process StartDevice(string log)
        {
            var device = Process.Start(new ProcessStartInfo("python3", Pms.Repo + "stubs/lockdevice/lockdevice.py --port 14000 --log " + log) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try { new System.Net.Sockets.TcpClient("127.0.0.1", 14000).Close(); break; } catch (Exception) { Thread.Sleep(100); }
            }
            return device;
        }

        [Fact]
        public void HeartbeatAndIssueCardReachTheDevice()
        {
            InDomain.Run(() =>
            {
                string log = Path.GetTempFileName();
                Process device = StartDevice(log);
                try
                {
                    Assert.Equal("发送成功", Click("button1"));
                    string text = Click("button2");
                    Assert.StartsWith("发送成功OK;CCA;EA1;CO202110271400;GR\r\n", text);
                    Assert.EndsWith("\r\n发送的数据：CCA;EA1;CO202110271400;GR\r\n", text);
                    Thread.Sleep(200);
                    Assert.Equal(new[] { "CCC;EAHEARTBEAT;AM1", "CCA;EA1;CO202110271400;GR", "CCC; EA1;" }, File.ReadAllLines(log));
                    // each click closes its connection (/proc/net/tcp: remote port 14000 = 36B0, state 01 established)
                    var sockets = File.ReadAllLines("/proc/net/tcp").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                    Assert.DoesNotContain(sockets, s => s[2].EndsWith(":36B0") && s[3] == "01");
                }
                finally
                {
                    device.Kill();
                    device.WaitForExit();
                }
                Assert.Contains("Connection refused", Click("button1"));
                Assert.StartsWith("Connection refused", Click("button2"));
            });
        }

        [Fact]
        public void CountsToolProcessesAndShowsTheMac()
        {
            InDomain.Run(() =>
            {
                string tool = Path.Combine(Path.GetTempPath(), "MELREVIO-Tools");
                File.Copy("/bin/sleep", tool, true);
                Assert.EndsWith("ReadLockCard result:0", Click("button3"));
                Process p = Process.Start(tool, "30"), q = Process.Start(tool, "30");
                try
                {
                    Thread.Sleep(300);
                    string[] lines = Click("button3").Split('\n');
                    Assert.Equal("ReadLockCard result:2", lines[2]);
                    Assert.Equal(new[] { p.Id.ToString(), q.Id.ToString() }.OrderBy(id => id), lines.Take(2).OrderBy(id => id));
                }
                finally
                {
                    p.Kill();
                    q.Kill();
                }
                Assert.Matches(new Regex(@"^([0-9A-F]{2}-)*[0-9A-F]{2}\n$"), Click("button4"));
            });
        }
    }
}
