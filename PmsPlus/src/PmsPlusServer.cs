using System;
using System.Diagnostics;
using System.IO;
using Comm;
using Fleck;
using PmsPlus.mainService;

namespace PmsPlus
{
    /// <summary>
    /// 启动服务：读取配置、注册日志、获取token，在 ws://PubCom.url:PubCom.PMSPort 上应答各路径的请求，
    /// 再启动公安与客控的消息监听
    /// </summary>
    public static class PmsPlusServer
    {
        public static void Start()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var ini = new IniFile(baseDir + "Setting.ini");
            PubCom.ImplSource = (LockImplSource)ini.ReadInt("Setting", "ImplSouce", 0);
            PubCom.IsOpenPolice = ini.IniReadValue("Setting", "IsOpenPolice");
            PubCom.IsOpenKeKong = ini.IniReadValue("Setting", "IsOpenKeKong");
            PubCom.HotelCode = ini.IniReadValue("Setting", "HotelCode");
            Trace.Listeners.Add(new MyTraceListener("PMSPlus"));
            Trace.AutoFlush = true;
            log4net.Config.XmlConfigurator.Configure(new FileInfo(baseDir + "log4net.config"));
            try
            {
                PubCom.accessToken = HttpRequest.GetToken(Consts.GetTokenURL);
            }
            catch (Exception ex)
            {
                WriteLog.WriteLogMsg("获取token失败：" + ex.Message);
            }
            PubCom.server = new WebSocketServer("ws://" + PubCom.url + ":" + PubCom.PMSPort);
            PubCom.server.Start(socket => socket.OnMessage = message =>
                socket.Send(LockerAdapter.DoAction(socket.ConnectionInfo.Path.TrimStart('/'), message)));
            try
            {
                MqListener.GetInstance().Start();
            }
            catch (Exception ex)
            {
                WriteLog.WriteLogMsg("MQ启动失败：" + (ex.InnerException ?? ex).Message);
            }
        }
    }
}
