/*
 * Talks to member card readers through a DLL at MemberReader\<cardType>\<cardType>.dll under the
 * application base. FileExists stores the DLL name, path and port in static fields that ReadCard
 * and MakeCard then use, so it must be called first. Both operations load the assembly with
 * Assembly.LoadFrom and create <cardType>.MemberInterfaceInvoke. Each invokes one method by
 * reflection and reports the driver's text, or an exception message, through the result out
 * parameter.
 */
using System;
using System.Reflection;

namespace PmsPlus
{
    /// <summary>
    /// 读卡器接口调取类
    /// </summary>
    class MemberCardInterface
    {
        static string absolutePath = AppDomain.CurrentDomain.BaseDirectory;
        static string dllName;
        static string dllFilePath;
        static string connectPort;
        /// <summary>
        /// 文件是否存在
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        public static bool FileExists(string cardType, string port)
        {
            dllName = cardType;
            dllFilePath = absolutePath + "MemberReader\\" + cardType + "\\" + cardType + ".dll";
            connectPort = port;
            // The DLL must resolve inside MemberReader and exist; cardType M gives
            // <base>MemberReader\M\M.dll.
            return IsUnderFolder(dllFilePath, absolutePath + "MemberReader\\") && System.IO.File.Exists(dllFilePath);
        }

        /// <summary>
        /// A path that cannot be normalized counts as outside the folder.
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
        /// 读会员卡
        /// </summary>
        /// <returns></returns>
        public static string ReadCard(out string result)
        {
            string resultStr = null;
            string uid = null;
            try
            {
                // If the type is missing, GetMethod is called on null and throws, and the catch
                // reports that message.
                Type ClassType = Assembly.LoadFrom(dllFilePath).GetType(dllName + ".MemberInterfaceInvoke");
                MethodInfo methodInfo = ClassType.GetMethod("ReadCardNo");
                // When ReadCardNo is absent, both result and the returned uid stay null.
                if (methodInfo != null)
                {
                    // uid is null going in. Reflection writes back into param[0] only if
                    // ReadCardNo declares that parameter by reference, and the value is read only
                    // after a Success reply.
                    object[] param = { uid, connectPort };
                    object obj = Activator.CreateInstance(ClassType);

                    resultStr = methodInfo.Invoke(obj, param).ToString();
                    if (resultStr.Equals(Service.Success))
                    {
                        uid = (string)param[0];
                    }
                }
            }
            catch (Exception e)
            {
                // On error, result carries the message and the returned uid is null.
                resultStr = e.Message;
            }
            result = resultStr;
            return uid;
        }

        /// <summary>
        /// 制会员卡
        /// </summary>
        /// <returns></returns>
        public static void MakeCard(out string result, string cardno, out string uid)
        {
            // uid starts as an empty string, so it is never null on return.
            string resultStr = null;
            uid = string.Empty;
            try
            {
                WriteLog.WriteLogMsg("会员卡文件路径：" + dllFilePath);
                Type ClassType = Assembly.LoadFrom(dllFilePath).GetType(dllName + ".MemberInterfaceInvoke");
                MethodInfo methodInfo = ClassType.GetMethod("MakeNewCard");
                if (methodInfo != null)
                {
                    // The card number goes in slot 0 and the port in slot 1; after a Success
                    // reply, slot 0 is read back.
                    object[] param = { cardno, connectPort };
                    object obj = Activator.CreateInstance(ClassType);

                    resultStr = methodInfo.Invoke(obj, param).ToString();
                    if (resultStr.Equals(Service.Success))
                    {
                        // Only the MemberWired driver's slot 0 is copied into uid; for other
                        // drivers, uid stays empty.
                        if (dllName=="MemberWired")
                        {
                            uid = (string)param[0];
                        }
                        else
                        {
                            var temp = (string)param[0];
                        }
                    }
                    WriteLog.WriteLogMsg("会员卡卡号：" + cardno); 
                }
            }
            catch (Exception e)
            {
                resultStr = e.Message;
            }
            result = resultStr;
        }
    }
}
