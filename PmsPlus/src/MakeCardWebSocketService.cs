/*
 * Handles a make-card request. The room number, begin and end times and optional phone are copied
 * from the incoming JSON into a makecard command string, which is sent to the lock driver chosen
 * by PubCom.LockType. The lock type name and generation are cached on PubCom after the first
 * Setting.ini read. The one-time driver init is gated by the gFlag and isInit keys, and isInit is
 * written back after success. The driver's JSON reply becomes the ResponseInfo and is uploaded as
 * a log record. InitParam followed by InitData load a LockReader DLL through ProxyObject and call
 * its InitDevice.
 */
using Comm;
using System;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.IO;

namespace PmsPlus
{
    class MakeCardWebSocketService : Service
    {
        public Hashtable lockerParamInfo;
        private ProxyObject proxyObj;
        private object[] objArray_Parameter;
        public ResponseInfo response;
        private IniFile m_ObjIniFile = null;//初始化ini文件
        private object objResult = null;
        [DllImport("msvcr70.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        public override ResponseInfo OnTextFrame(string text)
        {
            WriteLog.WriteLogMsg("OnTextFrame 接收数据：" + text);
            // Reset on each call; failures overwrite only errcode and errmsg.
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");

            // 初始化ini
            if (m_ObjIniFile == null)
            {
                // Setting.ini is opened once per instance, on its first request.
                string IniPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Setting.ini";
                m_ObjIniFile = new IniFile(IniPath);
            }

            // 锁类型
            if (string.IsNullOrEmpty(PubCom.CurrentLockType))
            {
                PubCom.CurrentLockType = m_ObjIniFile.IniReadValue("Setting", "CurrentLockType");
            }
            WriteLog.WriteLogMsg("锁实现名称：" + PubCom.CurrentLockType);

            // 判断是否使用御锁2.0（兼容老版锁）
            if (PubCom.LockType == -1)
            {
                // -1 means not yet read; afterwards the cached value is reused.
                PubCom.LockType = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "LockType"));
            }
            WriteLog.WriteLogMsg("门锁类型：" + PubCom.LockType.ToString());

            string strReceive = string.Empty;
            // LockBeginTime, LockEndTime and RoomNumber are required: a missing key makes ToString
            // throw, and nothing in OnTextFrame catches it.
            JObject jObject_Receive = (JObject)JToken.ReadFrom(new JsonTextReader(new StringReader(text)));

            string strLockBeginTime = string.Empty;
            string strLockEndTime = string.Empty;
            string strRoomNumber = string.Empty;
            string strPhone = string.Empty;

            strLockBeginTime = jObject_Receive["LockBeginTime"].ToString();
            strLockEndTime = jObject_Receive["LockEndTime"].ToString();
            strRoomNumber = jObject_Receive["RoomNumber"].ToString();
            // Phone is optional and stays an empty string when absent.
            if (jObject_Receive["Phone"] != null)
            {
                strPhone = jObject_Receive["Phone"].ToString();
            }
           

            //格式化参数
            strReceive = "{\"Obj\":\"" + "lock" + "\"" + ",\"LockType\":\"" + PubCom.CurrentLockType + "\",\"Fun\":\"makecard\"" + ",\"Room_Data\":{ \"FloorNo\":\"" + 0 + "\",\"RoomNo\":" + JsonConvert.ToString(strRoomNumber) + ",\"Stime\":" + JsonConvert.ToString(strLockBeginTime) + "," + "\"Etime\":" + JsonConvert.ToString(strLockEndTime) + ",\"ArrSdate\":" + JsonConvert.ToString(strLockBeginTime) + ",\"Phone\":" + JsonConvert.ToString(strPhone) + "}}";
            // The command sends FloorNo as 0 and repeats the begin time as ArrSdate. Every request
            // value passes through JsonConvert.ToString, so RoomNumber 8101 with no phone becomes
            // "RoomNo":"8101" … "Phone":"", with any quotes escaped.
            WriteLog.WriteLogMsg("制卡参数：" + strReceive);

            string strResult = string.Empty;
            // Read on every request; only gFlag 1 together with isInit 0 triggers init.
            int gFlag = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "gFlag"));
            int isInit = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "isInit"));
            // 御锁2.0
            if (PubCom.LockType == 0)
            {
                WriteLog.WriteLogMsg("创建类实例：" + PubCom.CurrentLockType + "Proj." + PubCom.CurrentLockType);
                // The ProgID is <name>Proj.<name>, so lock type Abc creates AbcProj.Abc, and a
                // fresh COM instance is made per request.
                Variant PmsReader = Variant.CreateInstance(Activator.CreateInstance(Type.GetTypeFromProgID(PubCom.CurrentLockType + "Proj." + PubCom.CurrentLockType)));
                // 第一次
                if (gFlag == 1 && isInit == 0)
                {
                    // A reply whose code is not 0 ends the request with INITDEVICERROR before
                    // MakeCard runs. Success records isInit=1, so later requests skip init.
                    objResult = PmsReader.InvokeMethod("init", new Object[] { strReceive });
                    strResult = objResult.ToString();
                    if (JObject.Parse(strResult)["code"].ToString() != "0")
                    {
                        response.errcode = ErrorCodeConstant.INITDEVICERROR;
                        response.errmsg = "初始化失败";
                        return response;
                    }
                    else
                    {
                        m_ObjIniFile.IniWriteValue("Setting", "isInit", "1");
                    }
                }
                objResult = PmsReader.InvokeMethod("MakeCard", new Object[] { strReceive });
                strResult = objResult.ToString(); 
            }
            // 御锁二代
            else
            {
                // Any non-zero LockType uses ProxyObjectNew; the literal return 41001 means the
                // library failed to load.
                strResult = ProxyObjectNew.ExecuteInvoke("MakeCard", strReceive);
                if (strResult == ErrorCodeConstant.INITDEVICERROR)
                {
                    response.errcode = ErrorCodeConstant.INITDEVICERROR;
                    response.errmsg = "动态库加载失败";
                    return response;
                }
            }

            WriteLog.WriteLogMsg("制卡end " + strResult);
            // The reply must carry code, msg and lockNo; otherwise ToString on a missing key
            // throws.
            JObject jObjectResult = (JObject)JToken.ReadFrom(new JsonTextReader(new StringReader(strResult)));
            string code = string.Empty;
            string msg = string.Empty;
            string lockNo = string.Empty;
            code = jObjectResult["code"].ToString();
            msg = jObjectResult["msg"].ToString();
            lockNo = jObjectResult["lockNo"].ToString().Trim();
            if (code == "0")
            {
                // For lockNo 101, data becomes the string {"lockNum":"101","serialNum":"101"},
                // which is serialized again inside the outer response.
                response.data = JsonConvert.SerializeObject(new { lockNum = lockNo, serialNum = lockNo });
            }
            else
            {
                response.errcode = ErrorCodeConstant.MAKECARDERROR;
                response.errmsg = msg;
            }
            // Logged whatever the code; lockNo 000 is sent as 1.
            UploadLog.UploadMsg("制卡调用成功：code:" + code + "msg:" + msg + "lockNo:" + lockNo, UploadLog.logType.lockReadLog, UploadLog.logBussinessType.makeCard, lockNo == "000" ? "1" : lockNo, 0);

            return response;
        }

        /// <summary>
        /// Null parameter values are not screened here. A path outside LockReader or a failed load
        /// reports FILENOTEXIST, and any other exception reports INITPARAMERROR with the outer
        /// message.
        /// </summary>
        public bool InitParam(string paramStr, out ResponseInfo response)
        {
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            try
            {
                lockerParamInfo = JsonConvert.DeserializeObject<Hashtable>(paramStr);

                string absolutePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                // A LockInterfaceCode of L1 resolves to <base>LockReader\L1\L1.dll.
                string dllFilePath = absolutePath + "LockReader\\" + lockerParamInfo["LockInterfaceCode"] + @"\" + lockerParamInfo["LockInterfaceCode"] + ".dll";
                string lockReaderPath = Path.GetFullPath(absolutePath + "LockReader\\");
                // Comparing normalized full paths rejects codes that climb out of LockReader with
                // ..\ segments.
                if (!Path.GetFullPath(dllFilePath).StartsWith(lockReaderPath, StringComparison.OrdinalIgnoreCase))
                {
                    response.errcode = ErrorCodeConstant.FILENOTEXIST;
                    response.errmsg = "接口文件不存在，请检查或重新下载";
                    return false;
                }

                objArray_Parameter = new Object[] { lockerParamInfo, cardData };
                proxyObj = new ProxyObject();
                string result = proxyObj.LoadAssembly(dllFilePath);
                if (result != Service.Success)
                {
                    response.errcode = ErrorCodeConstant.FILENOTEXIST;
                    response.errmsg = result;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                response.errcode = ErrorCodeConstant.INITPARAMERROR;
                response.errmsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Needs InitParam to have succeeded first. On a reply containing Success, cardData is
        /// taken from element 1 of the shared array, which the device method can update by
        /// reference.
        /// </summary>
        public string InitData()
        {
            string resultStr = proxyObj.Invoke("InitDevice", objArray_Parameter);
            if (resultStr.Contains(Service.Success))
            {
                cardData = (string)objArray_Parameter[1];
            }
            return resultStr;
        }

        /// <summary>
        /// A blank reply, such as the empty string ProxyObject gives when nothing is loaded, is
        /// reported as Success.
        /// </summary>
        private string DestroyData()
        {
            string resultStr = proxyObj.Invoke("DisposeDevice", objArray_Parameter);
            if (string.IsNullOrWhiteSpace(resultStr))
            {
                resultStr = Service.Success;
            }
            return resultStr;
        }

        private static void ResetFPCR()
        {
            _controlfp(0x9001F, 0xFFFFF);
        }

        /// <summary>
        /// Only InitData changes this value.
        /// </summary>
        private string cardData = "";
    }
}
