/*
 * Runs one police-interface request by loading the plug-in DLL named in the message and calling
 * the action it gives. OnTextFrame parses the JSON body and resolves
 * PoliceConnect/<interfaceType>/<interfaceType>.dll under the application base. It refuses paths
 * that leave that folder, then loads the DLL through ProxyObject. It invokes actionType on
 * PoliceNamePace.PoliceInterFaceInvoke with two copies of the request, one as configs and one as
 * guestinfo, plus the current guest id.
 */
using PmsPlus.mainService.server;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace PmsPlus.mainService
{
    internal class PoliceConnectService : Service
    {
        [DllImport("msvcr70.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int _controlfp(int n, int mask);

        /// <summary>
        /// Sent in slot 2 of the argument array and read back from that slot after the call.
        /// MqListener creates a new service for each message, so on that path it starts empty every
        /// time.
        /// </summary>
        private string guestid = "";
        public override ResponseInfo OnTextFrame(string body)
        {
            Hashtable hashtable = Newtonsoft.Json.JsonConvert.DeserializeObject<Hashtable>(body);
            var absolutePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            var interfaceType = hashtable["interfaceType"].ToString();
            var actionType = hashtable["actionType"].ToString();
            var dllFilePath = Path.Combine(absolutePath, "PoliceConnect", interfaceType, interfaceType + ".dll");
            // Fully resolved paths are compared, so an interfaceType such as ..\x that resolves
            // outside PoliceConnect is rejected before any load.
            if (!IsInsideFolder(Path.Combine(absolutePath, "PoliceConnect"), dllFilePath))
            {
                return new ResponseInfo(ErrorCodeConstant.FILENOTEXIST, "invalid interfaceType: " + interfaceType, "");
            }
            ProxyObject proxyObj = new ProxyObject();
            var message = proxyObj.LoadAssembly(dllFilePath);
            if (message != Success)
            {
                return new ResponseInfo(ErrorCodeConstant.FILENOTEXIST, message, "");
            }
            Hashtable configs;
            Hashtable guestinfo;
            Init(hashtable, out configs, out guestinfo);
            object[] objArray_Parameter = new object[]
            {
               configs,guestinfo,guestid
            };
            Trace.WriteLine(body);
            // This result is only traced; the response reports OK with the guest id whatever the
            // string says.
            message = proxyObj.Invoke(actionType, objArray_Parameter, "PoliceNamePace.PoliceInterFaceInvoke");
            guestid = (string)objArray_Parameter[2];
            Trace.WriteLine(message);
            // Sets the floating-point control word back to a fixed value after the plug-in has
            // run.
            ResetFPCR();
            return new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, guestid);
        }


        private static void ResetFPCR()
        {
            _controlfp(0x9001F, 0xfffff);
        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            var fullBase = Path.GetFullPath(baseDir);
            // The trailing separator keeps a sibling folder such as PoliceConnectOld from passing
            // the prefix test.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shallow copies: the two tables are separate objects with the same keys and value
        /// references, so adding a key to one does not change the other.
        /// </summary>
        public void Init(Hashtable hashtable, out Hashtable configs, out Hashtable guestinfo)
        {
            configs = new Hashtable();
            guestinfo = new Hashtable();
            foreach (DictionaryEntry de in hashtable)
            {
                guestinfo[de.Key] = de.Value;
                configs[de.Key] = de.Value;
            }
        }
    }
}
