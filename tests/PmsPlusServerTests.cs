using System;
using Newtonsoft.Json.Linq;
using PmsPlus;
using PmsPlus.mainService;
using Xunit;

namespace Tests
{
    /// <summary>PMSPlus's websocket server and readIDCard through the reader plug-ins.</summary>
    [Collection("card")]
    public class PmsPlusServerTests
    {
        [Fact]
        public void ReadIDCardThroughTheServer()
        {
            InDomain.Run(() =>
            {
                Card.Put("", "回");
                var answer = JObject.Parse(Pms.Send("readIDCard", "{\"cardType\":\"FensaZa\",\"port\":\"USB\"}"));
                Assert.Equal("0", (string)answer["errcode"]);
                Assert.Equal("张三", (string)answer["data"]["name"]);
                Assert.Equal(1, (int)answer["data"]["sex"]);
                Assert.Equal("110101199005211234", (string)answer["data"]["certNo"]);
                Assert.Equal(new DateTime(1990, 5, 21), (DateTime)answer["data"]["birthday"]);
                Assert.Equal("北京市东城区一号", (string)answer["data"]["address"]);
                Assert.Equal("3", (string)answer["data"]["nation"]);
                Assert.NotEmpty((string)answer["data"]["photo"]);
                answer = JObject.Parse(Pms.Send("unknown", "{}"));
                Assert.Equal("500", (string)answer["errcode"]);
                Assert.Equal("操作类型错误", (string)answer["errmsg"]);
            });
        }

        [Theory]
        [InlineData("IdXingZhongxing")]
        [InlineData("IdCalviNiaFinger")]
        [InlineData("IdJinlun")]
        public void ReadIDCardThroughEachPlugin(string cardType)
        {
            InDomain.Run(() =>
            {
                string type = (string)AppDomain.CurrentDomain.GetData("arg");
                Card.Put();
                var answer = JObject.Parse(LockerAdapter.DoAction("readIDCard", "{\"cardType\":\"" + type + "\",\"port\":\"USB\"}"));
                Assert.Equal("0", (string)answer["errcode"]);
                Assert.Equal("张三", (string)answer["data"]["name"]);
                Assert.Equal("1", (string)answer["data"]["nation"]);
                Assert.NotEmpty((string)answer["data"]["photo"]);
            }, cardType);
        }

        [Fact]
        public void ReadIDCardInPMSPlusOwnLayout()
        {
            // PMSPlus's own output folder, where a plug-in's assemblies stand only in its IDReader folder
            string dir = Pms.Repo + "PmsPlus/bin/Debug/", exe = dir + "PMSPlus.exe";
            var domain = AppDomain.CreateDomain("PMSPlus", null, new AppDomainSetup { ApplicationBase = dir });
            var loader = (RemoteLoader)domain.CreateInstanceFromAndUnwrap(exe, typeof(RemoteLoader).FullName);
            loader.LoadAssembly(exe, new object[] { "readIDCard", "{\"cardType\":\"IdJinlun\",\"port\":\"USB\"}" });
            Card.Put();
            var answer = JObject.Parse(loader.ExecuteMethod("PmsPlus.LockerAdapter", "DoAction", out object[] param));
            Assert.Equal("0", (string)answer["errcode"]);
            Assert.Equal("张三", (string)answer["data"]["name"]);
        }

        [Fact]
        public void ReadIDCardErrors()
        {
            InDomain.Run(() =>
            {
                var answer = JObject.Parse(LockerAdapter.DoAction("readIDCard", "{\"cardType\":\"NoSuchReader\",\"port\":\"USB\"}"));
                Assert.Equal("40001", (string)answer["errcode"]);
                answer = JObject.Parse(LockerAdapter.DoAction("readIDCard", "{\"cardType\":\"..\\\\..\\\\tests\",\"port\":\"USB\"}"));
                Assert.Equal("40001", (string)answer["errcode"]);
                Card.Remove();
                answer = JObject.Parse(LockerAdapter.DoAction("readIDCard", "{\"cardType\":\"FensaZa\",\"port\":\"USB\"}"));
                Assert.Equal("43001", (string)answer["errcode"]);
                Assert.Equal("未放卡或卡片放置不正确", (string)answer["errmsg"]);
                answer = JObject.Parse(LockerAdapter.DoAction("readIDCard", "{\"cardType\":\"IdXingZhongxing\",\"port\":\"USB\"}"));
                Assert.Equal("找卡失败", (string)answer["errmsg"]);
            });
        }

        [Fact]
        public void TheServerGoesOnWhenARequestThrows()
        {
            InDomain.Run(() =>
            {
                // makeCard reads RoomNumber and LockEndTime unchecked: its handling throws, that connection is closed
                Assert.Equal("", Pms.Send("makeCard", "{\"LockBeginTime\":\"2026-12-13 15:00:00\"}"));
                Card.Put();
                var answer = JObject.Parse(Pms.Send("readIDCard", "{\"cardType\":\"FensaZa\",\"port\":\"USB\"}"));
                Assert.Equal("0", (string)answer["errcode"]);
                Assert.Equal("张三", (string)answer["data"]["name"]);
            });
        }
    }
}
