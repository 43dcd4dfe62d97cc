using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Comm;
using PmsPlus;

namespace Tests
{
    /// <summary>
    /// Starts, once in the test domain, the cloud stand-in and PMSPlus's start method (what MainWindow
    /// calls past the licence check) for hotel H with police and room control on, and talks to its
    /// websocket server as a client does. The RabbitMQ broker runs on this machine.
    /// </summary>
    public static class Pms
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Repo = Path.GetFullPath(Path.GetDirectoryName(typeof(Pms).Assembly.Location) + "/../../../");
        public static readonly IniFile Setting = new IniFile(Dir + "Setting.ini");
        public static string CloudLog;
        public static string CloudUrl;
        static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            CloudUrl = StartCloud(out CloudLog);
            Setting.IniWriteValue("Setting", "BaseURL", CloudUrl + "cc/");
            Setting.IniWriteValue("Setting", "MqConfigURL", CloudUrl + "cloudpms_driver/mq_config.json");
            Setting.IniWriteValue("Setting", "HotelCode", "H");
            Setting.IniWriteValue("Setting", "IsOpenPolice", "1");
            Setting.IniWriteValue("Setting", "IsOpenKeKong", "1");
            PmsPlusServer.Start();
            // MqListener listens on a thread of its own: wait until it consumes the police queue
            using (var connection = new RabbitMQ.Client.ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                for (int i = 0; i < 100 && channel.QueueDeclare("ELRATRA_H", false, false, false, null).ConsumerCount == 0; i++) Thread.Sleep(100);
            }
            Thread.Sleep(500);
        }

        /// <summary>Copies the files of a build folder (under the repository) into a new folder; gives its path.</summary>
        public static string CopyOfBuild(string buildFolder)
        {
            string dir = Path.Combine(Path.GetTempPath(), "pms_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Repo + buildFolder))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }

        /// <summary>Starts the cloud stand-in on a free port; gives its base URL.</summary>
        public static string StartCloud(out string log, string files = null, string options = "")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            log = Path.Combine(Path.GetTempPath(), "pms_cloud_" + port + ".log");
            File.Delete(log);
            Process.Start(new ProcessStartInfo("python3", string.Format("{0}stubs/cloud/cloud.py --port {1} --log {2} --parent {3}{4} {5}",
                Repo, port, log, Process.GetCurrentProcess().Id, files == null ? "" : " --files " + files, options)) { UseShellExecute = false });
            string url = "http://127.0.0.1:" + port + "/";
            for (int i = 0; i < 100; i++)
            {
                try { new WebClient().DownloadString(url + "cc/hardwarePlusInfo/hotelInfo"); break; } catch (WebException) { Thread.Sleep(100); }
            }
            return url;
        }

        /// <summary>Sets a PubCom field (internal to PMSPlus), as the start method does from Setting.ini.</summary>
        public static void SetPubCom(string field, object value)
        {
            typeof(LockerAdapter).Assembly.GetType("PmsPlus.PubCom").GetField(field).SetValue(null, value);
        }

        /// <summary>Sends one message to ws://127.0.0.1:8899/path and gives the answer.</summary>
        public static string Send(string path, string message)
        {
            using (var client = new ClientWebSocket())
            {
                client.ConnectAsync(new Uri("ws://127.0.0.1:8899/" + path), CancellationToken.None).Wait();
                client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                var buffer = new byte[1 << 16];
                var answer = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    answer.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
                client.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait();
                return Encoding.UTF8.GetString(answer.ToArray());
            }
        }
    }
}
