using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using PmsPlus;
using PmsPlus.mainService;
using Xunit;

namespace Tests
{
    /// <summary>readCard, makeCard, clearCard (lock encoder) and the member-card paths of PMSPlus's server.</summary>
    [Collection("card")]
    public class LockCardTests
    {
        static JObject Do(string path, string message)
        {
            return JObject.Parse(LockerAdapter.DoAction(path, message));
        }

        [Fact]
        public void MakeReadClearThroughTheServer()
        {
            InDomain.Run(() =>
            {
                Pms.SetPubCom("ImplSource", LockImplSource.ZZ);
                var answer = JObject.Parse(Pms.Send("makeCard", "{\"RoomNumber\":\"8201\",\"LockBeginTime\":\"2026-12-13 12:00\",\"LockEndTime\":\"2026-12-14 12:00\",\"Phone\":\"13800000000\"}"));
                Assert.Equal("0", (string)answer["errcode"]);
                Assert.Equal("{\"lockNum\":\"8201\",\"serialNum\":\"8201\"}", (string)answer["data"]);
                answer = JObject.Parse(Pms.Send("readCard", "{}"));
                Assert.Equal("{\"lockNum\":\"8201\",\"serialNum\":\"8201\"}", (string)answer["data"]);
                answer = JObject.Parse(Pms.Send("clearCard", "{\"RoomNumber\":\"8201\"}"));
                Assert.Equal("0", (string)answer["errcode"]);
                answer = JObject.Parse(Pms.Send("readCard", "{}"));
                Assert.Equal("41002", (string)answer["errcode"]);
                Assert.Equal("读卡失败：未放卡或空白卡", (string)answer["errmsg"]);
                // a quote in the room number stays inside its JSON value, to the lock, back and in the log
                answer = JObject.Parse(Pms.Send("makeCard", "{\"RoomNumber\":\"8\\\"202\",\"LockBeginTime\":\"2026-12-13 12:00\",\"LockEndTime\":\"2026-12-14 12:00\"}"));
                Assert.Equal("8\"202", (string)JObject.Parse((string)answer["data"])["lockNum"]);
                Assert.Equal("0", (string)JObject.Parse(Pms.Send("clearCard", "{\"RoomNumber\":\"8\\\"202\"}"))["errcode"]);
                var logs = File.ReadAllLines(Pms.CloudLog).Select(JObject.Parse).Select(l => (string)l["logBussinessType"] + " " + (string)l["roomNo"]);
                Assert.Equal(new[] { "makeCard 8201", "readCard 8201", "clearCard 8201", "readCard ", "makeCard 8\"202", "clearCard 8\"202" }, logs.ToArray());
            });
        }

        [Fact]
        public void MelrevioServicesCompleteTheRequestFromLockIni()
        {
            InDomain.Run(() =>
            {
                File.WriteAllText(Pms.Dir + "lock.ini", "[lockinfo]\nLockCode=77\nLockBuild=3\n");
                try
                {
                    Pms.SetPubCom("ImplSource", LockImplSource.MELREVIO);
                    var answer = Do("makeCard", "{\"LockInterfaceCode\":\"MELREVIO\",\"RoomNumber\":\"8202\",\"LockCode\":\"1\"}");
                    Assert.Equal("0", (string)answer["errcode"]);
                    var card = JObject.Parse((string)answer["data"]);
                    Assert.Equal("8202", (string)card["RoomNumber"]);
                    Assert.Equal("77", (string)card["LockCode"]);
                    Assert.Equal("3", (string)card["LockBuild"]);
                    Assert.Equal("8202", (string)JObject.Parse((string)Do("readCard", "{\"LockInterfaceCode\":\"MELREVIO\"}")["data"])["RoomNumber"]);

                    Pms.SetPubCom("ImplSource", LockImplSource.MELREVIO_2016);
                    answer = Do("readCard", "{\"LockInterfaceCode\":\"MELREVIO\"}");
                    Assert.Equal("{\"lockNum\":\"8202\",\"serialNum\":\"8202\"}", (string)answer["data"]);
                    Assert.Equal("0", (string)Do("clearCard", "{\"LockInterfaceCode\":\"MELREVIO\",\"RoomNumber\":\"8202\"}")["errcode"]);
                    answer = Do("readCard", "{\"LockInterfaceCode\":\"MELREVIO\"}");
                    Assert.Equal("41002", (string)answer["errcode"]);
                    Assert.Equal("读卡失败：未放卡或空白卡", (string)answer["errmsg"]);

                    Assert.Equal("-1", (string)Do("makeCard", "{\"LockInterfaceCode\":\"MELREVIO\",\"RoomNumber\":null}")["errcode"]);
                    answer = Do("makeCard", "{\"LockInterfaceCode\":\"NoSuchLock\",\"RoomNumber\":\"8202\"}");
                    Assert.Equal("-1", (string)answer["errcode"]);
                    Assert.Equal("接口文件不存在，请检查或重新下载", (string)answer["errmsg"]);
                }
                finally
                {
                    Pms.SetPubCom("ImplSource", LockImplSource.ZZ);
                    File.Delete(Pms.Dir + "lock.ini");
                }
            });
        }

        [Fact]
        public void ComLockLibraryMethodsAreFound()
        {
            // LockType 0 calls the lock library through Variant, which also wraps libraries referenced as managed objects
            Type variant = typeof(LockerAdapter).Assembly.GetType("PmsPlus.Variant");
            object library = variant.GetMethod("CreateInstance", new[] { typeof(object) }).Invoke(null, new object[] { new StringBuilder("8201") });
            Assert.Equal("8201", variant.GetMethod("InvokeMethod").Invoke(library, new object[] { "ToString", new object[0] }));
        }

        [Fact]
        public void MemberCardIsWrittenAndRead()
        {
            InDomain.Run(() =>
            {
                Assert.Equal("0", (string)Do("makeMemberCard", "{\"cardType\":\"MemberEncoder\",\"port\":\"USB\",\"cardNo\":\"M1001\"}")["errcode"]);
                var answer = Do("readMemberCard", "{\"cardType\":\"MemberEncoder\",\"port\":\"USB\"}");
                Assert.Equal("0", (string)answer["errcode"]);
                Assert.Equal("M1001", (string)answer["data"]["cardNo"]);
                Assert.Equal("42003", (string)Do("readMemberCard", "{\"cardType\":\"\",\"port\":\"USB\"}")["errcode"]);
                Assert.Equal("40001", (string)Do("readMemberCard", "{\"cardType\":\"NoSuchReader\",\"port\":\"USB\"}")["errcode"]);
                Assert.Equal("40001", (string)Do("makeMemberCard", "{\"cardType\":\"NoSuchReader\",\"port\":\"USB\",\"cardNo\":\"1\"}")["errcode"]);
            });
        }
    }
}
