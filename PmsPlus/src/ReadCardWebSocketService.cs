/*
 * Reads a lock card and answers a websocket text frame with the card number. The request sent to
 * the reader is built from fixed zero values and the configured lock type. When LockType is 0, the
 * request goes through a COM object created from a ProgID, with a one-time "init". Otherwise it
 * goes to ProxyObjectNew. The reader's JSON reply is then turned into the response. A second path
 * shares proxyObj and objArray_Parameter. On that path InitParam loads a lock DLL and fills both
 * fields, so it must run before InitData or DestroyData.
 */
using Comm;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PmsPlus;

namespace PmsPlus
{
    internal class ReadCardWebSocketService : Service
    {
        #region 定义变量
        /// <summary>
        /// 锁信息
        /// </summary>
        public Hashtable lockerParamInfo;

        #region 私有变量

        /// <summary>
        /// Goes out as element 1 of objArray_Parameter and is refreshed from that element after a
        /// successful InitData.
        /// </summary>
        string cardData;
        #endregion

        #region 代理模式下使用

        /// <summary>
        /// 代理对象
        /// </summary>
        private ProxyObject proxyObj;
        /// <summary>
        /// 代理函数参数
        /// </summary>
        private object[] objArray_Parameter;
        #endregion
        /// <summary>
        /// Instance of IniFile class for reading settings
        /// </summary>
        private IniFile m_ObjIniFile = null;
        private IniFile m_ObjIniFileLock = null;
        /// <summary>
        /// Holds the raw return value of the most recent COM call ("init" or "ReadCard").
        /// </summary>
        private object objResult;
        #endregion

        /// <summary>
        /// Replaced with a fresh OK response at the start of each OnTextFrame call, then filled
        /// with the error or data.
        /// </summary>
        public ResponseInfo response;

        /// <summary>
        /// Imported C runtime function used by ResetFPCR; _controlfp changes only the control-word
        /// bits selected by mask.
        /// </summary>
        [DllImport("msvcr70.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        public override ResponseInfo OnTextFrame(string text)
        {   //2.创建发送字符串返回对象
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            //应用程序所在目录
            if (m_ObjIniFile == null)
            {
                // Both ini files are opened on the first call only, because m_ObjIniFile stays
                // non-null afterwards.
                string appDir = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                string strInIFilePath = appDir + "Setting.ini";
                string strInIFilePathLock = appDir + @"Lock\" + "lock.ini";

                m_ObjIniFile = new IniFile(strInIFilePath);
                m_ObjIniFileLock = new IniFile(strInIFilePathLock);
            }
            string floorNo = string.Empty, roomNo = string.Empty;
            string Stime;
            string Etime;
            string ArrSdate;

            string data = "";

            // Text that is not valid JSON throws here, before any device call is made.
            JObject json = (JObject)JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(text)));

            if (string.IsNullOrEmpty(PubCom.CurrentLockType))
            {
                // The lock implementation name is read from Setting.ini once and then cached in
                // PubCom for later calls.
                PubCom.CurrentLockType = m_ObjIniFile.IniReadValue("Setting", "CurrentLockType");
                WriteLog.WriteLogMsg("锁实现名称：" + PubCom.CurrentLockType);
            }

            floorNo = "0";
            roomNo = "0";
            Stime = "0";
            Etime = "0";
            ArrSdate = "0";
            // For lock type "Abc" this yields
            // {"Obj":"lock","LockType":"Abc","Fun":"readcard","Room_Data":{"FloorNo":"0",...,"ArrSdate":"0"}},
            // and the same string is sent to init and ReadCard.
            data = "{\"Obj\":\"lock\",\"LockType\":\"" + PubCom.CurrentLockType + "\",\"Fun\":\"readcard\",\"Room_Data\":{ \"FloorNo\":\"" + floorNo + "\",\"RoomNo\":\"" + roomNo + "\",\"Stime\":\"" + Stime + "\",\"Etime\":\"" + Etime + "\",\"ArrSdate\":\"" + ArrSdate + "\"}}";

            WriteLog.WriteLogMsg("读卡测试");


            WriteLog.WriteLogMsg("接收到的json数据：" + data);

            string Fun;
            // Fun is read back from the string built above, which is hard-coded to "readcard", so
            // the branch below is taken.
            Fun = ((JObject)JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(data))))["Fun"].ToString();
            if (Fun == "readcard")
            {
                string result = string.Empty;
                // Both flags must be numeric in Setting.ini; Convert.ToInt32 throws
                // FormatException on other text, and nothing here catches it.
                int gflag = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "gFlag"));
                int isInit = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "isInit"));
                // -1 marks the reader mode as not yet loaded; once read from the ini file it stays
                // cached in PubCom.
                if (PubCom.LockType == -1)
                {
                    PubCom.LockType = Convert.ToInt32(m_ObjIniFile.IniReadValue("Setting", "LockType"));
                }
                if (PubCom.LockType == 0)
                {
                    WriteLog.WriteLogMsg("创建类实例：" + PubCom.CurrentLockType + "Proj." + PubCom.CurrentLockType);
                    // ProgID is "<type>Proj.<type>", for example "AbcProj.Abc". An unregistered
                    // ProgID gives a null Type, and Activator.CreateInstance then throws.
                    Type ObjType = Type.GetTypeFromProgID(PubCom.CurrentLockType + "Proj." + PubCom.CurrentLockType);
                    object obj = Activator.CreateInstance(ObjType);
                    Variant PmsReader = Variant.CreateInstance(obj);
                    // Init runs only once per installation: after a result with code "0" isInit
                    // is written back as 1, so later calls skip straight to ReadCard.
                    if (gflag == 1 && isInit == 0)
                    {
                        objResult = PmsReader.InvokeMethod("init", new object[] { data });
                        result = objResult.ToString();
                        // A failed init answers with the init error; ReadCard does not run.
                        if (JObject.Parse(result)["code"].ToString() != "0")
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
                    // ReadCard runs after a successful init or when init is skipped, and it
                    // receives the same request JSON.
                    objResult = PmsReader.InvokeMethod("ReadCard", new object[] { data });
                    result = objResult.ToString();

                    WriteLog.WriteLogMsg("读卡数据：" + result);
                }
                else
                {
                    // Any non-zero LockType uses the proxy path; a return equal to the
                    // INITDEVICERROR constant means the library did not load.
                    result = ProxyObjectNew.ExecuteInvoke("ReadCard", data);

                    if (result == ErrorCodeConstant.INITDEVICERROR)
                    {
                        response.errcode = ErrorCodeConstant.INITDEVICERROR;
                        response.errmsg = "动态库加载失败";
                        return response;
                    }
                }
                // The reply must be JSON with "code", "msg" and "lockNo"; a missing key yields
                // null and the ToString calls below throw.
                JObject jsonres = (JObject)JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(result)));

                string resCode = string.Empty;
                string msg = string.Empty;
                string cardNum = string.Empty;
                resCode = jsonres["code"].ToString();
                msg = jsonres["msg"].ToString();
                cardNum = jsonres["lockNo"].ToString().Trim();
                if (resCode == "0")
                {
                    // Both fields carry the same trimmed number, e.g. lockNo " 123 " gives
                    // {"lockNum":"123","serialNum":"123"}.
                    response.data = JsonConvert.SerializeObject(new { lockNum = cardNum, serialNum = cardNum });
                }
                else
                {
                    // Any code other than "0" is reported as READCARDERROR with the reader's own
                    // message.
                    response.errcode = ErrorCodeConstant.READCARDERROR;
                    response.errmsg = msg;
                }

                // Logged for success and failure alike; a card number of "000" is uploaded as "1".
                UploadLog.UploadMsg("读卡调用成功：code:" + resCode + "msg:" + msg + "lockNo:" + cardNum, UploadLog.logType.lockReadLog, UploadLog.logBussinessType.readCard, cardNum == "000" ? "1" : cardNum, 0);

            }
            return response;
        }

        /// <summary>
        /// 销毁数据
        /// </summary>
        /// <returns></returns>
        private string DestroyData()
        {
            try
            {
                // Uses the assembly and parameter array set up by InitParam; if InitParam never
                // ran, proxyObj is null and the catch below handles it.
                string result = proxyObj.Invoke("DisposeDevice", objArray_Parameter, "LockNameSpace.LockInterfaceInvoke");
                if (string.IsNullOrWhiteSpace(result))
                {
                    // A blank reply from DisposeDevice counts as success.
                    result = Success;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures return the exception text prefixed with "1".
                return "1" + ex.Message;
            }
        }

        /// <summary>
        /// 初始化浮点运算
        /// </summary>
        private static void ResetFPCR()
        {
            // Writes the floating-point control word through _controlfp with the given value and
            // mask.
            _controlfp(0x0009001F, 0x000FFFFF);
        }

        /// <summary>
        /// 这个是初始化锁相关参数
        /// </summary>
        /// <param name="paramStr">参数</param> 
        /// <param name="response">返回数据</param>
        /// <returns>返回成功或者失败</returns>
        public bool InitParam(string paramStr, out ResponseInfo response)
        {
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            try
            {
                // paramStr must be a JSON object; its LockInterfaceCode "Abc" gives the path
                // <appBase>LockReader\Abc\Abc.dll.
                lockerParamInfo = JsonConvert.DeserializeObject<Hashtable>(paramStr);
                string appPath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                string dllPath = appPath + "LockReader\\" + lockerParamInfo["LockInterfaceCode"]?.ToString() + "\\" + lockerParamInfo["LockInterfaceCode"]?.ToString() + ".dll";
                // Built once here and reused by InitData and DestroyData; cardData is still null
                // the first time.
                objArray_Parameter = new object[] { lockerParamInfo, cardData };
                proxyObj = new ProxyObject();
                // LoadAssembly returns Success when the DLL loads, otherwise a message that
                // becomes errmsg.
                string proxyObjMsg = proxyObj.LoadAssembly(dllPath);
                if (proxyObjMsg != Success)
                {
                    response.errcode = ErrorCodeConstant.INITPARAMERROR;
                    response.errmsg = proxyObjMsg;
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
        /// 初始化数据
        /// </summary>
        public string InitData()
        {
            try
            {
                // Reuses the array from InitParam; a result containing Success copies element 1 of
                // that array into cardData.
                string result = proxyObj.Invoke("InitDevice", objArray_Parameter, "LockNameSpace.LockInterfaceInvoke");
                if (result.Contains(Success))
                {
                    cardData = (string)objArray_Parameter[1];
                }
                return result;
            }
            catch (Exception ex)
            {
                // Unlike DestroyData, the exception message is returned without a prefix.
                return ex.Message;
            }
        }
    }
}
