/*
 * Gathers helpers for unpacking zips, deleting directory trees, reading the host address and MAC,
 * and registering COM libraries, plus a late-binding wrapper and a logger. RegisterDll runs
 * regsvr32 silently, asking for elevation when the process isn't an administrator, and falls back
 * to .NET COM registration when regsvr32 exits non-zero. Variant holds an object and its Type and
 * reaches members by name, taking a separate path for COM objects. WriteLog sends every message to
 * log4net at Error level.
 */
using log4net;
using System;
using System.Text;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;
using System.Net;
using System.Linq;
using System.IO;
using System.Security.Principal;
using Ionic.Zip;
using System.Reflection;

namespace PmsPlus
{
    public static class Utils
    {
      
        #region 解压zip
        /// <summary>
        /// 解压该zip文件到该目录文件夹下
        /// 使用 Ionic Zip
        /// </summary>
        /// <param name="zipPath">压缩包的完整路径</param>
        /// <param name="destinationDirectoryName">解压到目标目录的完整路径名</param>
        /// <param name="overwrite">解压到文件夹后是否覆盖，true：覆盖，false：不覆盖</param>
        public static void ExtractZipToDirectory(string zipPath, String destinationDirectoryName, bool overwrite)
        {
            // Encoding.Default, the system code page on .NET Framework, decodes entry names stored
            // without the UTF-8 flag.
            var options = new ReadOptions
            {
                Encoding = Encoding.Default
            };
            using var zip = Ionic.Zip.ZipFile.Read(zipPath, options);
            // With overwrite false, files already on disk are kept and the zip's copies are
            // skipped.
            zip.ExtractAll(destinationDirectoryName, overwrite ? Ionic.Zip.ExtractExistingFileAction.OverwriteSilently : Ionic.Zip.ExtractExistingFileAction.DoNotOverwrite);
        }
        #endregion
        #region 删除文件夹下所有文件
        /// <summary>
        /// 删除文件夹下所有文件
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void DeleteFolder(string directoryPath)
        {
            if (Directory.Exists(directoryPath))
            {
                // Depth-first: files are deleted and subfolders removed before the folder itself,
                // because Directory.Delete without recursion throws on a non-empty folder.
                foreach (string d in Directory.GetFileSystemEntries(directoryPath))
                {
                    if (File.Exists(d))
                    {
                        FileInfo fi = new FileInfo(d);
                        // Clearing ReadOnly lets File.Delete succeed; setting Normal also drops
                        // any other attributes, which doesn't matter because the file is deleted
                        // next.
                        if (fi.Attributes.ToString().IndexOf("ReadOnly", StringComparison.Ordinal) != -1)
                        {
                            fi.Attributes = FileAttributes.Normal;
                        }
                        File.Delete(d);
                    }
                    else
                    {
                        DeleteFolder(d);
                    }
                }
                Directory.Delete(directoryPath);
            }
        }

        #endregion

        #region 获取本地IPv4地址
        /// <summary>
        /// 取本地IPv4地址
        /// </summary>
        /// <returns></returns>
        public static string GetClientLocalIPv4Address()
        {
            try
            {
                // Returns the first address the host name resolves to, whatever its address
                // family; any failure gives "unknown".
                return Dns.Resolve(Dns.GetHostName()).AddressList[0].ToString();
            }
            catch
            {
                return "unknown";
            }
        }
        #endregion

        #region 注册dll
        /// <summary>
        /// 注册dll
        /// </summary>
        /// <param name="dllName"></param>
        /// <returns></returns>
        public static bool RegisterDll(string dllName)
        {
            bool res = true;

            try
            {
                // The path is relative to the application's base directory; a missing file returns
                // false without starting anything.
                string destDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName);//dllName为需注册的dll名
                if (!File.Exists(destDir))
                {
                    return false;

                }
                // /s suppresses regsvr32's dialog boxes, so only the exit code reports the
                // outcome.
                string parameter = string.Format("/s \"{0}\"", destDir);
                Process rp = new Process();
                rp.StartInfo.FileName = "regsvr32"; //通过regsvr32命令注册所附带的dll文件
                rp.StartInfo.Arguments = parameter;
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

                // The runas verb makes Windows show a consent prompt to start regsvr32 elevated;
                // if the user declines, Start throws, and the catch below rethrows it.
                if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    rp.StartInfo.Verb = "runas";

                }

                rp.Start();
                rp.WaitForExit();

                // Exit code 0 means success; any other code retries the same file through managed
                // registration.
                if (rp.ExitCode == 0)
                {
                    res = true;
                }
                else
                {
                    log.Info("reg dll fail, reg again use net method");
                    res = RegisterNetComDLL(destDir);
                }

                rp.Close();
                rp.Dispose();
            }
            catch (Exception ex)
            {
                // Every exception reaches the caller, so false comes back only for a missing file
                // or a failed fallback.
                res = false;
                throw ex;
            }


            return res;
        }

        /// <summary>
        /// 注册.Net的Com服务器组件
        /// </summary>
        /// <param name="dllPath"></param>
        /// <returns></returns>
        public static bool RegisterNetComDLL(string dllPath)
        {
          

            // SetCodeBase records the file's location in the registry so COM clients can load it
            // from there; the call returns whether any types were registered.
            Assembly asm = System.Reflection.Assembly.LoadFrom(dllPath);
            return new RegistrationServices().RegisterAssembly(asm, AssemblyRegistrationFlags.SetCodeBase);

        }
        #endregion

        #region 获取Mac地址
        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            try
            {
                //获取网卡硬件地址 
                string mac = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();

                ManagementObject[] items = new ManagementObject[moc.Count];
                moc.CopyTo(items, 0);

                // Keeps IP-enabled adapters and sorts them by MAC in descending order; the last
                // one assigned wins, so the lowest-sorting MAC is returned, e.g. "0C:01" rather
                // than "AA:01".
                foreach (ManagementObject mo in items.Where(x => (bool)x["IPEnabled"]).OrderByDescending(x => x["MacAddress"]))
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        mac = mo["MacAddress"]?.ToString();
                    }
                }
                return mac;
            }
            catch (Exception)
            {
                // Any WMI or cast failure, such as an adapter whose IPEnabled is null, yields
                // "unknown".
                return "unknown";
            }
        }
        #endregion

        #region Http POST请求
        /// <summary>
        /// Http POST请求
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="data">传输数据</param>
        /// <returns></returns>
        public static string HttpPostForm(string url, string data)
        {
            return HttpRequest.HttpPostForm(url, data);
        }
        #endregion

        private static readonly ILog log = log4net.LogManager.GetLogger(typeof(Utils));
    }

    #region Com调用
    /// <summary>
    /// Late-binding wrapper around an object and the Type used to reach its members by name;
    /// _isComObj decides how properties are set and whether Dispose releases the object.
    /// </summary>
    class Variant : IDisposable
    {
        private object _obj;
        private Type _objType;
        private bool _isComObj;

        private Variant() { }

        #region 创建Com服务器对象
        public static Variant CreateComInstance(string progID)
        {
            Variant v = new Variant();
            // GetTypeFromProgID returns null for an unregistered ProgID, and
            // Activator.CreateInstance then throws ArgumentNullException.
            v._objType = Type.GetTypeFromProgID(progID);
            v._obj = Activator.CreateInstance(v._objType);
            v._isComObj = true;
            return v;
        }
        #endregion
        #region 创建对象
        public static Variant CreateInstance(string objectTypeName)
        {
            Variant v = new Variant();
            // Type.GetType needs an assembly-qualified name unless the type lives in the calling
            // assembly or mscorlib. An unknown name gives null, the next line throws, and
            // _isComObj stays false.
            v._objType = Type.GetType(objectTypeName);
            v._obj = Activator.CreateInstance(v._objType);
            return v;
        }
        #endregion
        #region 创建instance
        public static Variant CreateInstance(object obj)
        {
            // A null obj throws inside the try, so the method returns null instead of throwing.
            try
            {

                Variant v = new Variant();
                v._objType = obj.GetType();
                v._obj = obj;


                //临时解决方案，部分类库是以引用方式添加到项目中，然后引用的com组件不会被识别为对象
                v._isComObj = true;


                // Only objects whose runtime type is System.__ComObject count as COM; an object
                // typed by a referenced interop assembly is handled as a plain .NET object.
                v._isComObj = obj.GetType().ToString() == "System.__ComObject";
                return v;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        public int ReleaseComObject()
        {
            try
            {
                if (_isComObj)
                {
                    // Returns the wrapper's remaining reference count; a wrapper of a non-COM
                    // object throws instead.
                    return Marshal.ReleaseComObject(_obj);
                }
                else
                {
                    throw new Exception("_obj is not com Object");
                }
            }
            catch
            {
                throw;
            }

        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            try
            { 
                // Only public instance methods match, and the default binder picks among overloads
                // by argument types.
                return _objType.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, _obj, parameters);
            }
            catch
            {
                throw;
            }
        }

        #region 属性操作
        /// <summary>
        /// 获取指定属性的值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <returns></returns>
        public object GetPropertyValue(string propertyName, params object[] parameters)
        {
            try
            {
                // parameters carries index arguments for indexed properties and is empty for
                // ordinary ones.
                return _objType.InvokeMember(propertyName, BindingFlags.GetProperty, null, _obj, parameters);
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// 设置指定属性的值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="value">值</param>
        public void SetPropertyValue(string propertyName, object value, params object[] parameters)
        {
            if (value is DBNull)
                value = null;
            // DBNull and the empty string both become null before any setter runs.
            if (value is string && ((string)value).Length == 0)
                //空字符串会导致出错，原因未知
                value = null;
            if (_isComObj)
            {
                try
                {
                    // The value goes in slot 0 and the index arguments follow, so parameters [3]
                    // becomes [value, 3].
                    object[] temp = new object[parameters.Length + 1];
                    System.Array.Copy(parameters, 0, temp, 1, parameters.Length);
                    temp[0] = value;
                    _objType.InvokeMember(propertyName, BindingFlags.SetProperty, null, _obj, temp);
                }
                catch
                {
                    throw;
                }
            }
            else
            {
                PropertyInfo p = _objType.GetProperty(propertyName);
                if (p != null)
                {
                    if (p.CanWrite)
                    {
                        try
                        {
                            // null passes through unchanged, and interface-typed properties get
                            // the value as is. Other types go through Convert.ChangeType, so "5"
                            // set on an int property becomes 5.
                            p.SetValue(_obj, value == null ? null : p.PropertyType.IsInterface ? value : Convert.ChangeType(value, p.PropertyType), parameters);
                        }
                        catch (Exception objE)
                        {
                            // Rethrows with the property name, both type names and the most
                            // specific message; a setter's own exception sits in InnerException
                            // because reflection wraps it.
                            string msg = string.Format("设置属性{0}时出错！属性的类型是{1}值的类型是{2} 错误信息：{3}", p.Name, p.PropertyType.FullName, value.GetType().FullName, objE.InnerException == null ? objE.Message : objE.InnerException.Message);
                            throw new Exception(msg);
                        }

                    }
                    else
                    {
                        // A read-only property throws with only the property's type name as the
                        // message.
                        throw new Exception(p.PropertyType.ToString());
                    }
                }
                else
                {
                    // An unknown name throws with a message naming the property and the object's
                    // runtime type.
                    string msg = string.Format("{0}属性未在{1}中定义！", propertyName, _obj.GetType().FullName);

                    throw new Exception(msg);
                }
            }
        }

        /// <summary>
        /// 获取/设置指定属性的值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <returns></returns>
        public object this[string propertyName, params object[] parameters]
        {
            get { return GetPropertyValue(propertyName, parameters); }
            set { SetPropertyValue(propertyName, value, parameters); }
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Implemented explicitly, so it runs through a using block or a cast to IDisposable;
        /// non-COM objects are left alone.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_isComObj)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(_obj);
            }
        }

        #endregion
    }

    #endregion

    #region WriteLog--记录日志类
    /// <summary>
    /// WriteLog--记录日志类
    /// </summary>
    public class WriteLog
    {
        /// <summary>
        /// Every message is logged at Error level, whatever its content.
        /// </summary>
        public static void WriteLogMsg(string msg)
        {
            log.Error(msg);
        }
        private static readonly ILog log = log4net.LogManager.GetLogger(typeof(WriteLog));
    }
    #endregion
}
