using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using PmsPlus;
using PmsPlus.mainService;
using PmsPlus.mainService.server;
using RabbitMQ.Client;
using Xunit;

namespace Tests
{
    /// <summary>Police and room-control messages from the broker, through the MqListener that PMSPlus's start starts.</summary>
    public class MqTests
    {
        static readonly Assembly Pmsplus = typeof(LockerAdapter).Assembly;

        static void Publish(string exchange, string routingKey, string message)
        {
            using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
            using (var channel = connection.CreateModel())
            {
                channel.BasicPublish(exchange, routingKey, null, Encoding.UTF8.GetBytes(message));
            }
        }

        static long Length(string file)
        {
            return File.Exists(file) ? new FileInfo(file).Length : 0;
        }

        // the stand-in appends in the listener's thread of this process, and Mono fails an append that meets
        // an open read: the file is read only once it has grown past the length it had before the message
        static JObject WaitForRecord(string file, long length, Func<JObject, bool> match)
        {
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(100);
                if (Length(file) <= length) continue;
                try
                {
                    var record = File.ReadAllLines(file).Select(JObject.Parse).FirstOrDefault(match);
                    if (record != null) return record;
                }
                catch (IOException)
                {
                }
            }
            return null;
        }

        [Fact]
        public void PoliceMessageReachesTheUploadSystem()
        {
            InDomain.Run(() =>
            {
                string message = "{\"interfaceType\":\"StubPolice\",\"actionType\":\"CheckIn\",\"name\":\"张三\",\"certNo\":\"110101199005211234\",\"roomNo\":\"8201\"}";
                Type encryption = Pmsplus.GetType("PmsPlus.Encryption");
                string key = (string)encryption.GetField("Key").GetValue(null);
                string records = Pms.Dir + "PoliceConnect/StubPolice/PoliceRecords.txt";
                long length = Length(records);
                Publish("", "ELRATRA_H", (string)encryption.GetMethod("AesEncrypt").Invoke(null, new object[] { message, key, 1 }));
                var record = WaitForRecord(records, length, r => (string)r["guestinfo"]["roomNo"] == "8201");
                Assert.NotNull(record);
                Assert.Equal("CheckIn", (string)record["action"]);
                Assert.Equal("张三", (string)record["guestinfo"]["name"]);
                Assert.Equal("110101199005211234", (string)record["configs"]["certNo"]);

                var service = (Service)Activator.CreateInstance(Pmsplus.GetType("PmsPlus.mainService.PoliceConnectService"));
                var refused = service.OnTextFrame("{\"interfaceType\":\"../KeKong/StubKeKong\",\"actionType\":\"CheckIn\"}");
                Assert.Equal("40001", refused.errcode);
                Assert.Equal("invalid interfaceType: ../KeKong/StubKeKong", refused.errmsg);
            });
        }

        [Fact]
        public void PoliceOffConsumesNothing()
        {
            InDomain.Run(() =>
            {
                Pms.SetPubCom("IsOpenPolice", "0");
                Pms.SetPubCom("IsOpenKeKong", "0");
                Pms.SetPubCom("HotelCode", "H0");
                try
                {
                    MqListener.GetInstance().Start();
                    Thread.Sleep(1000);
                    using (var connection = new ConnectionFactory { HostName = "127.0.0.1" }.CreateConnection())
                    using (var channel = connection.CreateModel())
                    {
                        channel.QueueDeclare("ELRATRA_H0", false, false, false, null);
                        channel.QueuePurge("ELRATRA_H0");
                        channel.BasicPublish("", "ELRATRA_H0", null, Encoding.UTF8.GetBytes("message"));
                        Thread.Sleep(1000);
                        Assert.NotNull(channel.BasicGet("ELRATRA_H0", true));
                    }
                }
                finally
                {
                    Pms.SetPubCom("IsOpenPolice", "1");
                    Pms.SetPubCom("IsOpenKeKong", "1");
                    Pms.SetPubCom("HotelCode", "H");
                }
            });
        }

        [Fact]
        public void RoomStateReachesEveryListedRoomControl()
        {
            InDomain.Run(() =>
            {
                File.WriteAllText(Pms.Dir + "conf.ini", "[kekong]\ntype=NoSuchKeKong, StubKeKong\n");
                // a listed system that is not there is answered as such
                var answer = new ThirdProductService().OnTextFrame("{\"actionType\":\"checkIn\",\"order\":\"{\\\"roomNo\\\":\\\"8302\\\"}\"}");
                Assert.Equal("40001", answer.errcode);
                string records = Pms.Dir + "KeKong/StubKeKong/KeKongRecords.txt";
                long length = Length(records);
                Publish("amq.topic", "ROOMSTATE_H", "{\"actionType\":\"checkIn\",\"order\":\"{\\\"roomNo\\\":\\\"8301\\\"}\",\"otherParams\":\"{\\\"hotel\\\":\\\"H\\\"}\"}");
                var record = WaitForRecord(records, length, r => (string)r["roomNo"] == "8301");
                Assert.NotNull(record);
                Assert.Equal("checkIn", (string)record["__actionType"]);
                Assert.Equal("H", (string)record["hotel"]);
            });
        }

        [Fact]
        public void UnreachableBrokerLeavesTheProgramRunning()
        {
            // PMSPlus's own folder, the broker settings naming a port where no broker listens
            string dir = Pms.CopyOfBuild("PmsPlus/bin/Debug");
            string cloud = Pms.StartCloud(out string log, null, "--mq-port 9");
            File.WriteAllText(Path.Combine(dir, "Setting.ini"), "[Setting]\nMqConfigURL=" + cloud + "cloudpms_driver/mq_config.json\n");
            var results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { Path.Combine(dir, "PMSPlus.exe"), Path.Combine(dir, "RabbitMQ.Client.dll") }) { GenerateExecutable = true, OutputAssembly = Path.Combine(dir, "MqTry.exe") },
                "class P { static void Main() { PmsPlus.mainService.MqListener.GetInstance().Start(); System.Threading.Thread.Sleep(5000); " +
                "System.IO.File.WriteAllText(\"alive.txt\", \"\"); System.Environment.Exit(0); } }");
            Assert.False(results.Errors.HasErrors);
            var program = Process.Start(new ProcessStartInfo("mono", "MqTry.exe") { WorkingDirectory = dir, UseShellExecute = false });
            Assert.True(program.WaitForExit(60000));
            Assert.True(File.Exists(Path.Combine(dir, "alive.txt")), "the listener's failure does not end the program");
        }
    }
}
