/*
 * Reads an identity card through a vendor DLL stored at IDReader\<cardType>\<cardType>.dll under
 * the application base. FileExists records the DLL name, path and port in static fields. ReadCard
 * then loads that DLL with AssemblyDynamicLoader, runs ReadCardId on <cardType>.IDInterfaceInvoke
 * and returns the filled Hashtable. The two calls must happen in that order and share process-wide
 * state.
 */
using System;
using System.Collections;

namespace PmsPlus
{
    /// <summary>
    /// 身份证接口调取类
    /// </summary>
    class IDCardInterface
    {
        static string absolutePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        static string dllName;
        static string dllFilePath;
        static string connectPort;
        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public static bool FileExists(string cardType,string port)
        {
            dllName = cardType;
            dllFilePath = absolutePath + "IDReader\\" + dllName + "\\" + dllName + ".dll";
            connectPort = port;
            // Rejects a cardType whose resolved path leaves IDReader, then checks that the file
            // exists; cardType A gives <base>IDReader\A\A.dll.
            return IsUnderFolder(dllFilePath, absolutePath + "IDReader\\") && System.IO.File.Exists(dllFilePath);
        }

        /// <summary>
        /// Any error while normalizing the paths is treated as being outside the folder.
        /// </summary>
        private static bool IsUnderFolder(string filePath, string folder)
        {
            try
            {
                string fullFolder = System.IO.Path.GetFullPath(folder);
                string fullFile = System.IO.Path.GetFullPath(filePath);
                return fullFile.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 读取身份证
        /// </summary>
        /// <returns></returns>
        public static object ReadCard(out string result)
        {
            string resultStr = null;
            Hashtable idInfo = new Hashtable();
            AssemblyDynamicLoader dynamicLoader = new AssemblyDynamicLoader();
            try
            {
                object[] param = { connectPort, idInfo };

                dynamicLoader.LoadAssembly(dllFilePath, param);
                // The loader hands back the parameter array; on Success, element 1 holds the card
                // data Hashtable.
                resultStr = dynamicLoader.ExecuteMethod(dllName + ".IDInterfaceInvoke", "ReadCardId", out param);
                if (resultStr.Equals(Service.Success))
                {
                    idInfo = (Hashtable)param[1];
                }
            }
            catch (Exception ex)
            {
                dynamicLoader.Unload();
                // An error becomes the result text, preferring the inner exception, and idInfo is
                // then still the empty table.
                resultStr = (ex.InnerException ?? ex).Message;
            }
            dynamicLoader.Unload();
            result = resultStr;
            return idInfo;
        }
    }
}
