/*
 * Keeps process-wide settings in PubCom and calls a method by name on a library loaded at runtime.
 * ExecuteInvoke builds the library path and the type name from PubCom.CurrentLockType, loads the
 * file through a new ProxyObjectNew and passes paramValue as the only argument. Invoke creates the
 * target instance on first use and returns the method's result as a string.
 */
using log4net;
using PmsPlus.mainService;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Permissions;

namespace PmsPlus
{

    class PubCom
    {

        public static Fleck.WebSocketServer server;

        /// <summary>
        /// 电梯服务器
        /// </summary>
        public static Fleck.WebSocketServer server2;

        public string client = string.Empty;

        public string Server = string.Empty;

        public static int SourceLock = 0;

        public static int SourcePrint = 0;

        public static string windowslogtime;

        #region 默认配置信息
        /// <summary>
        /// Startup defaults for the shared static settings; ports and on/off flags are stored as
        /// strings.
        /// </summary>
        public static string url = "127.0.0.1";
        public static string PMSPort = "8899";
        public static string CurrentLockType = string.Empty;
        public static string mac = string.Empty;
        public static string accessToken = string.Empty;
        public static string auth = string.Empty;
        public static string version = string.Empty;
        public static int LockType = -1;
        public static string IsOpenPolice = "0";
        public static string IsOpenKeKong = "0";
        #endregion

        public static LockImplSource ImplSource = LockImplSource.ZZ;

        public static string HotelCode;
    }

    #region ProxyObject---代理对象调用接口
    /// <summary>
    /// ProxyObject---代理对象调用接口
    /// </summary>
    class ProxyObjectNew
    {
     

        private static readonly ILog log = LogManager.GetLogger(typeof(ProxyObjectNew));

        //动态装配程序集

        private Assembly MyAssembly = null;

        private object instanceObject;
        public string LoadAssembly(string dllFilePath)
        {
            string res = Service.Success;
            if (File.Exists(dllFilePath))
            {
                // LoadFrom keeps the assembly loaded for the life of the process; loading the same
                // path again returns the already loaded assembly.
                MyAssembly = Assembly.LoadFrom(dllFilePath);
            }
            else
            {
                res = "接口文件不存在，请检查或重新下载";
            }
           
            return res;
        }

        /// <summary>
        /// 方法调用
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public string Invoke(string methodName, Object[] args,string nameSpace)
        {
            string ret = "";
            // An empty string covers three misses: no assembly loaded, the type not found, or the
            // method not found.
            if (MyAssembly == null)
            {
                return "";
            }

            //得到type
            Type type = MyAssembly.GetType(nameSpace);
            //获得类型的方法
            MethodInfo method = type?.GetMethod(methodName);

            // A missing type also ends here through the null-conditional call. GetMethod by name
            // alone throws AmbiguousMatchException when the name is overloaded.
            if (method == null)
            {
                return "";
            }

            // Created once per proxy object through the public parameterless constructor and
            // reused by later calls on the same proxy.
            if (instanceObject == null)
            {
                instanceObject = Activator.CreateInstance(type);//
                WriteLog.WriteLogMsg("创建实例：" + instanceObject);
            }
            // If the method returns null, ToString throws. That and any exception from the target,
            // which reflection wraps in TargetInvocationException, are logged and rethrown.
            try
            {
                //得到 返回值，第1个参数是方法对应的对象，第二个参数是方法所需要的参数列表
                ret = method.Invoke(instanceObject, args).ToString();

               
            }
            catch (Exception ex)
            {
                WriteLog.WriteLogMsg("创建实例失败：" + ex.Message );
                Trace.WriteLine(ex);
                throw;
            }
            return ret;
        }
        /// <summary>
        /// 执行动态库
        /// </summary>
        /// <param name="optName">方法名</param>
        /// <param name="paramValue">参数值</param>
        /// <returns></returns>
        public static string ExecuteInvoke(string optName, string paramValue)
        {
            //动态库路径
            string strFileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + PubCom.CurrentLockType + "Proj.dll";

            
            // With CurrentLockType "Abc", the file is ApplicationBase + "AbcProj.dll" and the type
            // looked up is "AbcProj.Abc".
            WriteLog.WriteLogMsg("动态库路径：" + strFileName);
            // A new proxy per call means a new target instance each time, so no instance state
            // carries over between ExecuteInvoke calls.
            ProxyObjectNew pObj = new ProxyObjectNew();

            string tempRes = pObj.LoadAssembly(strFileName);
            // Any result without "Success" in it, such as the missing-file text, maps to the
            // INITDEVICERROR code.
            if (!tempRes.Contains("Success"))
            {
                return ErrorCodeConstant.INITDEVICERROR;
            }

            log.Info("optName:" + optName + "paramValue:" + paramValue);
            Object[] sendParam = { paramValue };
            return pObj.Invoke(optName, sendParam, PubCom.CurrentLockType + "Proj." + PubCom.CurrentLockType);
        }

    }
    #endregion
}
