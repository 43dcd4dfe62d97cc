/*
 * Forwards one room-state message to every KeKong plug-in listed in conf.ini. OnTextFrame parses
 * the outer JSON, parses its order field as a second JSON table, tags that table with __actionType
 * and merges otherParams into it. It then calls DoAction on KeKongNamespace.KeKongInterFaceInvoke
 * in each configured DLL, in list order, passing the same table object to each.
 */
using Newtonsoft.Json;
using PmsPlus.mainService.common;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PmsPlus.mainService.server
{
    public class ThirdProductService : Service
    {
        [DllImport("msvcr70.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        public override ResponseInfo OnTextFrame(string body)
        {
            var hashtable = JsonConvert.DeserializeObject<Hashtable>(body);
            var absolutePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            var actionType = hashtable["actionType"].ToString();
            var dataStr = hashtable["order"].ToString();
            // Convert.ToString turns a missing otherParams into an empty string instead of
            // throwing as ToString would.
            var otherParams = Convert.ToString(hashtable["otherParams"]);

            var data = JsonConvert.DeserializeObject<Hashtable>(dataStr);
            var configs = JsonConvert.DeserializeObject<Hashtable>(otherParams);
            data["__actionType"] = actionType;
            init(data, configs);
            // The kekong type value is a comma-separated list whose entries are trimmed, with
            // empty ones dropped, so "a, b,," yields a and b. An empty list makes no calls and
            // returns OK.
            var interfaceTypes = Config.IniConfig.ReadValue("kekong", "type").Split(',')
                .Select(s => s.Trim())
                .Where(s => !string.IsNullOrWhiteSpace(s));
            var response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
            foreach (var interfaceType in interfaceTypes)
            {
                var result = CallKeKong(absolutePath, interfaceType, data);
                // The response keeps the last non-OK result. CallKeKong fails only when a DLL
                // cannot load, so a later success does not clear an earlier failure.
                if (result.errcode != ErrorCodeConstant.OKCODE)
                {
                    response = result;
                }
            }

            return response;
        }

        private static ResponseInfo CallKeKong(string absolutePath, string interfaceType, Hashtable data)
        {
            var dllFilePath = Path.Combine(absolutePath, "KeKong", interfaceType, interfaceType + ".dll");
            var proxyObj = new ProxyObject();
            var message = proxyObj.LoadAssembly(dllFilePath);
            if (message != Success)
            {
                return new ResponseInfo(ErrorCodeConstant.FILENOTEXIST, message, "");
            }
            var objArray_Parameter = new object[]
            {
               data,""
            };
            message = proxyObj.Invoke("DoAction", objArray_Parameter, "KeKongNamespace.KeKongInterFaceInvoke");
            Trace.WriteLine(message);
            ResetFPCR();
            // Returns OK once the DLL has loaded, whatever DoAction reported; its result is only
            // traced.
            return new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
        }

        private static void ResetFPCR()
        {
            _controlfp(0x9001F, 0xfffff);
        }

        /// <summary>
        /// 合并配置参数
        /// </summary>
        /// <param name="hashtable"></param>
        /// <param name="configs"></param>
        public void init(Hashtable hashtable, Hashtable configs)
        {
            if (configs == null)
            {
                return;
            }
            foreach (DictionaryEntry de in configs)
            {
                // Config values overwrite order fields that share a key, __actionType included.
                hashtable[de.Key] = de.Value;
            }
        }
    }
}
