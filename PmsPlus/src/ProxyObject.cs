/*
 * Loads one lock DLL from a path and calls methods on a single, lazily created instance of a type
 * inside it, by default LockNameSpace.LockInterfaceInvoke. As a MarshalByRefObject, it is reached
 * by reference when called across an AppDomain boundary.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;

using System.Runtime.Remoting.Messaging;

namespace PmsPlus
{
    public class ProxyObject : MarshalByRefObject
    {
        private Assembly MyAssembly = null;

        private object instanceObject = null;

        public string LoadAssembly(string dllFilePath)
        {
            // Only the file's existence is checked here; errors from Assembly.LoadFrom propagate
            // to the caller.
            string resultStr = Service.Success;
            if (File.Exists(dllFilePath))
            {
                MyAssembly = Assembly.LoadFrom(dllFilePath);
            }
            else
            {
                resultStr = "接口文件不存在，请检查或重新下载";
            }
            return resultStr;
        }

        /// <summary>
        /// Returns an empty string when no assembly is loaded or the method is missing; exceptions
        /// thrown by the target are traced and rethrown.
        /// </summary>
        public String Invoke(String methodName, object[] args, string nameSpace = "LockNameSpace.LockInterfaceInvoke")
        {
            string resultStr = "";

            if (MyAssembly == null)
            {
                return resultStr;
            }

            Type ClassType = MyAssembly.GetType(nameSpace);
            MethodInfo methodInfo = ClassType.GetMethod(methodName);
            if (methodInfo == null)
            {
                return resultStr;
            }

            // The instance is created on the first successful lookup and then reused, so state
            // held by the driver object survives between calls.
            if (instanceObject == null)
            {
                instanceObject = Activator.CreateInstance(ClassType);
            }

            try
            {
                resultStr = methodInfo.Invoke(instanceObject, args).ToString();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                throw;
            }

            return resultStr;
        }

    }
}
