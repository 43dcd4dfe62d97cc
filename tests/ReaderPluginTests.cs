using System;
using System.Collections;
using System.IO;
using Comm;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The reader plug-ins' and libraries' ReadCardId through their device stand-ins.</summary>
    [Collection("card")]
    public class ReaderPluginTests
    {
        static void AssertCard(Hashtable ht)
        {
            Assert.Equal("张三", ht["Name"]);
            Assert.Equal((short)1, ht["Sex"]);
            Assert.Equal("110101199005211234", ht["CertNo"]);
            Assert.Equal(new DateTime(1990, 5, 21), ht["Birthday"]);
            Assert.Equal("北京市东城区一号", ht["Address"]);
            Assert.Equal((byte)'B', ((byte[])ht["Photo"])[0]);
        }

        [Fact]
        public void FensaZaReadsTheCardAndFailsWithout()
        {
            InDomain.Run(() =>
            {
                Card.Put("", "蒙古");
                Assert.Equal("Success", new FensaZa.IDInterfaceInvoke().ReadCardId("USB", out Hashtable ht));
                AssertCard(ht);
                Assert.Equal("2", ht["Nation"]);
                Assert.False(File.Exists(Path.Combine(Environment.CurrentDirectory, "ZP.bmp")));
                Card.Remove();
                var ex = Assert.Throws<Exception>(() => new FensaZa.IDInterfaceInvoke().ReadCardId("USB", out ht));
                Assert.Equal("未放卡或卡片放置不正确", ex.Message);
            });
        }

        [Fact]
        public void XinZhongXinReadsTheCardAndFailsWithout()
        {
            InDomain.Run(() =>
            {
                Card.Put();
                Assert.Equal("Success", new IdXingZhongxing.IDInterfaceInvoke().ReadCardId("COM1", out Hashtable ht));
                AssertCard(ht);
                Assert.Equal("1", ht["Nation"]);
                Assert.False(File.Exists(Path.Combine(Environment.CurrentDirectory, "SynZP.bmp")));
                Card.Remove();
                Assert.Equal("找卡失败", new IdXingZhongxing.IDInterfaceInvoke().ReadCardId("COM1", out ht));
                Assert.Null(ht);
            });
        }

        [Fact]
        public void CalviNiaReadsTheCardAndFailsWithout()
        {
            InDomain.Run(() =>
            {
                Card.Put("", "回");
                Assert.Equal("Success", new IdCalviNiaFinger.IDInterfaceInvoke().ReadCardId("USB", out Hashtable ht));
                AssertCard(ht);
                Assert.Equal("3", ht["Nation"]);
                Assert.False(File.Exists(AppDomain.CurrentDomain.BaseDirectory + "zp.bmp"));
                Card.Remove();
                var ex = Assert.Throws<Exception>(() => new IdCalviNiaFinger.IDInterfaceInvoke().ReadCardId("USB", out ht));
                Assert.Equal("身份证验证失败:2", ex.Message);
            });
        }

        [Fact]
        public void CalviNiaErrorTexts()
        {
            InDomain.Run(() =>
            {
                var reader = new IdCalviNiaFinger.IDInterfaceInvoke();
                Assert.Equal("设备连接错误", reader.GetErr(-6));
                Assert.Equal("接收数据超时", reader.GetErr(2));
                Assert.Equal("", reader.GetErr(62171));
            });
        }

        [Fact]
        public void PortsMapToReaderNumbers()
        {
            InDomain.Run(() =>
            {
                Assert.Equal(3, new Idport().ModeByHardface(ShengTypes.m_port, "COM3"));
                Assert.Equal(1001, new Idport().ModeByHardface(ShengTypes.Jinlun, "USB"));
                Assert.Equal(1001, new FensaZa.IDInterfaceInvoke().ModeByHardface("COM5"));
            });
        }

        [Fact]
        public void JinlunReadsTheCardAndGivesEmptyWithout()
        {
            InDomain.Run(() =>
            {
                Card.Put("", "满");
                Assert.Equal("Success", new IdJinlun.IDInterfaceInvoke().ReadCardId("USB", out Hashtable ht));
                AssertCard(ht);
                Assert.Equal("11", ht["Nation"]);
                Assert.False(File.Exists(AppDomain.CurrentDomain.BaseDirectory + "photo.bmp"));
                Card.Remove();
                Assert.Equal("", new IdJinlun.IDInterfaceInvoke().ReadCardId("USB", out ht));
                Assert.Null(ht);
            });
        }

        [Fact]
        public void WelnoBexReadsTheThreeCardLayouts()
        {
            InDomain.Run(() =>
            {
                Card.Put();
                var data = JObject.Parse(new IdWelnoBex.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("0", (string)data["code"]);
                Assert.Equal("汉", (string)data["data"]["Folk"]);
                Assert.Equal("张三", (string)data["data"]["Name"]);
                Assert.Equal("1", (string)data["data"]["Sex"]);
                Assert.Equal("北京市东城区一号", (string)data["data"]["Address"]);
                Assert.Equal("20200101-20400101", (string)data["data"]["BeginEnd"]);

                Card.Put("I", "CAN");
                data = JObject.Parse(new IdWelnoBex.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("0", (string)data["code"]);
                Assert.Equal("19900521", (string)data["data"]["Born"]);
                Assert.Equal("张三", (string)data["data"]["Name"]);
                Assert.Equal("", (string)data["data"]["Address"]);
                Assert.Equal("110101199005211", (string)data["data"]["CardNo"]);

                Card.Put("J");
                data = JObject.Parse(new IdWelnoBex.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("0", (string)data["code"]);
                Assert.Equal("", (string)data["data"]["Folk"]);
                Assert.Equal("北京市东城区一号", (string)data["data"]["Address"]);

                Card.Remove();
                data = JObject.Parse(new IdWelnoBex.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("128", (string)data["code"]);
                Assert.Equal("找卡失败", (string)data["msg"]);
            });
        }

        [Fact]
        public void JinlunNewGivesThePhotoOnlyWhenSet()
        {
            InDomain.Run(() =>
            {
                var ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "Setting.ini");
                Card.Put();
                ini.IniWriteValue("Setting", "IDCardJpgBuf", "1");
                var data = JObject.Parse(new IJinlun_new.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("0", (string)data["code"]);
                Assert.Equal("张三", (string)data["data"]["Name"]);
                Assert.Equal("男", (string)data["data"]["Sex"]);
                Assert.Equal("20200101-20400101", (string)data["data"]["BeginEnd"]);
                Assert.NotEmpty((string)data["data"]["JPGBuffer"]);
                ini.IniWriteValue("Setting", "IDCardJpgBuf", "0");
                data = JObject.Parse(new IJinlun_new.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("", (string)data["data"]["JPGBuffer"]);
                Card.Remove();
                data = JObject.Parse(new IJinlun_new.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("卡认证失败，请重新放卡", (string)data["msg"]);
            });
        }

        [Fact]
        public void SydeDorReadsTheCardAndGivesTheErrorText()
        {
            InDomain.Run(() =>
            {
                Card.Put("", "达斡尔");
                var data = JObject.Parse(new IdSydeDor.IDInterfaceInvoke().ReadCardId("USB"));
                Assert.Equal("0", (string)data["code"]);
                Assert.Equal("31", (string)data["data"]["Folk"]);
                Assert.Equal("1990-05-21 00:00:00", (string)data["data"]["Born"]);
                Assert.Equal("1", (string)data["data"]["Sex"]);
                Assert.Equal("110101199005211234", (string)data["data"]["CardNo"]);
                Assert.NotEmpty((string)data["data"]["JPGBuffer"]);
                Card.Remove();
                Assert.Equal("未放卡或卡片放置不正确", new IdSydeDor.IDInterfaceInvoke().ReadCardId("USB"));
            });
        }
    }
}
