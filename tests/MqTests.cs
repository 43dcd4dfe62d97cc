using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using PmsPlus;
using PmsPlus.mainService;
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

        static JObject WaitForRecord(string file, Func<JObject, bool> match)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(file))
                {
                    var record = File.ReadAllLines(file).Select(JObject.Parse).FirstOrDefault(match);
                    if (record != null) return record;
                }
                Thread.Sleep(100);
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
                Publish("", "ELRATRA_H", (string)encryption.GetMethod("AesEncrypt").Invoke(null, new object[] { message, key, 1 }));
                var record = WaitForRecord(Pms.Dir + "PoliceConnect/StubPolice/PoliceRecords.txt", r => (string)r["guestinfo"]["roomNo"] == "8201");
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
                    MqListener.GetInstanse().Start();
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
                Publish("amq.topic", "ROOMSTATE_H", "{\"actionType\":\"checkIn\",\"order\":\"{\\\"roomNo\\\":\\\"8301\\\"}\",\"otherParams\":\"{\\\"hotel\\\":\\\"H\\\"}\"}");
                var record = WaitForRecord(Pms.Dir + "KeKong/StubKeKong/KeKongRecords.txt", r => (string)r["roomNo"] == "8301");
                Assert.NotNull(record);
                Assert.Equal("checkIn", (string)record["__actionType"]);
                Assert.Equal("H", (string)record["hotel"]);
            });
        }
    }
}
