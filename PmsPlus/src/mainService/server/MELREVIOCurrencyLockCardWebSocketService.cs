/*
 * Serves one lock-card request by loading a lock DLL and calling into it in two steps. InitParam
 * parses the JSON into lockerParamInfo and rejects null values. It then overlays lock.ini values
 * through LockParamHelper and loads <LockInterfaceCode>proj.dll from the application base.
 * InitData calls InitDevice and keeps whatever it leaves in slot 1 as cardData. After a 500 ms
 * pause the method named at construction runs with the table and that cardData, and slot 1 after
 * the call becomes the response data. The constructor also supplies the error code used when that
 * call fails, so one class serves several card operations.
 */
using log4net;
using Newtonsoft.Json;
using PmsPlus.mainService.common;
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace PmsPlus.mainService.server
{
    public class MELREVIOCurrencyLockCardWebSocketService : Service
    {
        [DllImport("msvcr70.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        private string cardData = "";
        private string methodName = string.Empty;
        private string errorCodeConstant = string.Empty;

        /// <summary>
        /// Public and filled by InitParam; the same table object is passed to both DLL calls.
        /// </summary>
        public Hashtable lockerParamInfo;

        private ProxyObject proxyObj;

        /// <summary>
        /// Built in InitParam for the InitDevice call and rebuilt in OnTextFrame for the main call,
        /// so the second call receives the cardData that InitDevice returned.
        /// </summary>
        private object[] objArray_Parameter;

        public ResponseInfo response;

        public MELREVIOCurrencyLockCardWebSocketService(string methodName, string errorCodeConstant)
        {
            this.methodName = methodName;
            this.errorCodeConstant = errorCodeConstant;
        }

        public override ResponseInfo OnTextFrame(string text)
        {
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            if (!InitParam(text, out response))
            {
                return response;
            }
            var strResult = InitData();
            Thread.Sleep(500);
            // A device result only needs to contain the Success text, while the LoadAssembly
            // result in InitParam must equal it exactly.
            if (!strResult.Contains(Success))
            {
                return response.SetProperty(ErrorCodeConstant.INITDEVICERROR, strResult);
            }
            objArray_Parameter = new object[] {
                    this.lockerParamInfo,
                    cardData
                };
            strResult = proxyObj.Invoke(methodName, objArray_Parameter, "LockNameSpace.LockInterfaceInvoke");
            // Runs before the result check, so the control word is reset even when the call fails.
            ResetFPCR();
            if (!strResult.Contains(Success))
            {
                return response.SetProperty(errorCodeConstant, strResult);
            }
            String data = objArray_Parameter[1] as String;
            if (PubCom.ImplSource == LockImplSource.MELREVIO_2016)
            {
                var lockNum = lockerParamInfo.ContainsKey("LockNum") ? lockerParamInfo["LockNum"] as String : string.Empty;
                // serialNum is LockNum when present and non-null, otherwise the DLL's output.
                // LockNum "0101" gives {"lockNum":"0101","serialNum":"0101"}, and no LockNum gives
                // an empty lockNum with the DLL data as serialNum. A non-string LockNum becomes
                // null in both fields.
                var serialNum = lockerParamInfo.ContainsKey("LockNum") && lockerParamInfo["LockNum"] != null ? lockerParamInfo["LockNum"] as String : data;
                data = JsonConvert.SerializeObject(new { lockNum, serialNum });
            }
            WriteLog.WriteLogMsg("MELREVIOCurrencyLockCardWebSocketService invoke end: " + data);
            response.data = data;
            return response;
        }

        public bool InitParam(string paramStr, out ResponseInfo response)
        {
            response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            try
            {
                lockerParamInfo = JsonConvert.DeserializeObject<Hashtable>(paramStr);
                // Any null value, such as "RoomNumber":null, fails here with ArgumentNullException
                // before lock.ini is read.
                if (lockerParamInfo.ContainsValue(null))
                {
                    throw new ArgumentNullException();
                }
                LockParamHelper.SupplementLockParamFromLockIni(lockerParamInfo);

                var currentRunPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                // The Hashtable indexer returns null for a missing key, so a request without
                // LockInterfaceCode uses PubCom.CurrentLockType; a code of 7 loads 7proj.dll.
                var lockType = lockerParamInfo["LockInterfaceCode"] == null ? PubCom.CurrentLockType : lockerParamInfo["LockInterfaceCode"].ToString();
                var dllFilePath = Path.Combine(currentRunPath, lockType + "proj.dll");
                WriteLog.WriteLogMsg("MELREVIOCurrencyLockCardWebSocketService dllFilePath: " + dllFilePath);
                // Fully resolved paths are compared, so a code containing ..\ that leads outside
                // the application base is refused before any load.
                if (!IsInsideFolder(currentRunPath, dllFilePath))
                {
                    response.errcode = ErrorCodeConstant.INITPARAMERROR;
                    response.errmsg = "invalid LockInterfaceCode: " + lockType;
                    return false;
                }
                
                objArray_Parameter = new object[] {
                    this.lockerParamInfo,
                     cardData
                };
                proxyObj = new ProxyObject();

                String result = proxyObj.LoadAssembly(dllFilePath);
                if (result != Success)
                {
                    response.errcode = ErrorCodeConstant.INITPARAMERROR;
                    response.errmsg = result;
                    return false;
                }
                return true;
            }
            catch (ArgumentNullException ex)
            {
                response.errcode = ErrorCodeConstant.INITPARAMERROR;
                response.errmsg = ex.Message;
                return false;
            }
            catch (Exception ex)
            {
                response.errcode = ErrorCodeConstant.INITPARAMERROR;
                // Other failures, such as malformed JSON, map to the same INITPARAMERROR code,
                // using an inner exception's message when there is one.
                response.errmsg = (ex.InnerException ?? ex).Message;
                return false;
            }
        }

        public string InitData()
        {
            string str = proxyObj.Invoke("InitDevice", objArray_Parameter, "LockNameSpace.LockInterfaceInvoke");
            if (str.Contains(Success))
            {
                cardData = (String)this.objArray_Parameter[1];
            }
            return str;
        }

        private static void ResetFPCR()
        {
            _controlfp(0x9001F, 0xfffff);
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            var fullBase = Path.GetFullPath(baseDir);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

    }
}
