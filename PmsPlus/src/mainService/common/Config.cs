/*
 * Abstract configuration store addressed by section and name, with two shared instances. One is
 * backed by conf.ini in the executing assembly's directory and the other by the registry under
 * LocalMachine. Callers use ReadValue, WriteValue and DeleteValue the same way on either instance.
 */
using System;

namespace PmsPlus.mainService.common
{
    /// <summary>
    /// 通用配置读取
    /// </summary>
    public abstract class Config
    {
        private const string ConfigRegistryPath = @"SOFTWARE\PrileLia";

        /// <summary>
        /// A single shared instance, so changing its FileName redirects every later read and write
        /// made through it.
        /// </summary>
        public static readonly Config IniConfig =
            new IniConfig(AssemblyDirectory + @"/conf.ini");

        public static readonly Config RegConfig = new RegConfig(ConfigRegistryPath);

        /// <summary>
        /// Derived from the assembly's CodeBase URI, with escapes such as %20 turned back into
        /// characters so that folders with spaces resolve.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                var codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                var uri = new UriBuilder(codeBase);
                var path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// 从配置文件读取指定key的值string类型
        /// </summary>
        /// <param name="section">块</param>
        /// <param name="name">健值</param>
        public abstract string ReadValue(string section, string name);

        /// <summary>
        /// 设置指定locker配置
        /// </summary>
        /// <param name="section">块</param>
        /// <param name="name">健值</param>
        /// <param name="strVal"></param>
        public abstract void WriteValue(string section, string name, string strVal);

        /// <summary>
        /// 删除指定locker配置
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        public abstract void DeleteValue(string section, string name);
    }
}
