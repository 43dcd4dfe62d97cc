/*
 * Implements Config over a Windows INI file through the kernel32 private-profile functions. Every
 * call goes to whichever file _mFileName names at that moment, and this class keeps no cache of
 * values. Results of writes and deletes are ignored, so a failed write is silent.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace PmsPlus.mainService.common
{
    /// <summary>
    /// 读取或写入Ini配置文件
    /// </summary>
    public class IniConfig : Config
    {
        private string _mFileName;

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileInt(
            string lpAppName,
            string lpKeyName,
            int nDefault,
            string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpString,
            string lpFileName);

        /// <summary>
        /// 初始化Ini Config 的文件名称
        /// </summary>
        /// <param name="aFileName">Ini Config 的文件名称</param>
        public IniConfig(string aFileName)
        {
            _mFileName = aFileName;
        }

        /// <summary>
        /// Changing the file name moves all later calls to the new file; Config.IniConfig is
        /// shared, so this affects every user of that instance.
        /// </summary>
        public string FileName
        {
            set { _mFileName = value; }
            get { return _mFileName; }
        }

        /// <summary>
        /// 从配置文件读取指定locker的值string类型
        /// </summary>
        /// <param name="section">块</param>
        /// <param name="name">健值</param>
        /// <returns></returns>
        public override string ReadValue(string section, string name)
        {
            // The 2048-character buffer bounds the result, so longer values come back cut short. A
            // missing section or key yields the default "".
            var temp = new StringBuilder(2048);
            GetPrivateProfileString(section, name, "", temp, 2048, _mFileName);
            return temp.ToString();
        }

        /// <summary>
        /// 设置指定locker配置
        /// </summary>
        /// <param name="section">块</param>
        /// <param name="name">健值</param>
        /// <param name="strVal"></param>
        public override void WriteValue(string section, string name, string strVal)
        {
            WritePrivateProfileString(section, name, strVal, _mFileName);
        }

        /// <summary>
        /// 删除指定locker配置
        /// </summary>
        /// <param name="section"></param>
        /// <param name="name"></param>
        public override void DeleteValue(string section, string name)
        {
            // Passing null as the value deletes the key from the section.
            WritePrivateProfileString(section, name, null, _mFileName);
        }

        /// <summary>
        /// 删除指定块的所有注册项
        /// </summary>
        /// <param name="section">块</param>
        public void DeleteSection(string section)
        {
            // A null key name removes the whole section together with all its keys.
            WritePrivateProfileString(section, null, null, _mFileName);
        }

        /// <summary>
        /// 删除配置文件中所有的块
        /// </summary>
        public void DeleteAllSection()
        {
            WritePrivateProfileString(null, null, null, _mFileName);
        }
    }
}
