/*
 * Sends one log record to a remote endpoint as JSON and reports whether the server answered with
 * code "200". The first time they are empty, the registration code is read from Setting.ini and
 * the MAC address from the network adapters, both into PubCom. Later calls reuse them.
 */
using Comm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PmsPlus.mainService;
using System;
using System.IO;
using System.Management;

namespace PmsPlus
{
    public class UploadLog
    {
        public static string uploadUrl = Consts.PostLogURL;

        public enum logBussinessType
        {
            makeCard = 0,
            clearCard = 1,
            readCard = 2,
            operatePmsPlus = 3,
        }

        public enum logType
        {
            lockReadLog = 0,
            PmsPlusLog = 1,
        }

        /// <summary>
        /// 上传日志
        /// </summary>
        public static bool UploadMsg(string logContent, logType logtyp, logBussinessType bussinessType, string roomNo, int status)
        {
            if (string.IsNullOrEmpty(PubCom.auth))
            {
                IniFile ini = new IniFile(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Setting.ini");
                PubCom.auth = ini.IniReadValue("Setting", "auth");
            }
            if (string.IsNullOrEmpty(PubCom.mac))
            {
                PubCom.mac = GetMacAddress();
            }
            // Backslashes in the content become underscores before serialization.
            string content = logContent.Replace("\\", "_");
            // Enum values are sent by name, not number, so operatePmsPlus goes out as
            // "operatePmsPlus"; status is sent as text.
            string postData = JsonConvert.SerializeObject(new { registerCode = PubCom.auth, logContent = content, logType = logtyp.ToString(), logStatus = status.ToString(), logBussinessType = bussinessType.ToString(), roomNo, mac = PubCom.mac });
            string response = HttpRequest.HttpPostFormWithToken(uploadUrl, postData);
            JObject result = (JObject)JToken.ReadFrom(new JsonTextReader(new StringReader(response)));
            // A response without a code field throws here rather than returning false.
            if (result["code"].ToString() == "200")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            try
            {
                string mac = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    // The last IP-enabled adapter in enumeration order wins. With none, the empty
                    // string is returned, and any WMI failure yields "unknown".
                    if ((bool)mo["IPEnabled"])
                    {
                        mac = mo["MacAddress"]?.ToString();
                    }
                }
                return mac;
            }
            catch
            {
                return "unknown";
            }
        }
    }
}
