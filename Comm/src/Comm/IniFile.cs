using System.Runtime.InteropServices;
using System.Text;

namespace Comm
{
    /// <summary>
    /// 读取或写入Ini配置文件
    /// </summary>
    public class IniFile
    {
        private string _mFileName;

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileInt")]
        private static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        public IniFile(string aFileName)
        {
            _mFileName = aFileName;
        }

        public string IniReadValue(string section, string key)
        {
            var temp = new StringBuilder(2048);
            GetPrivateProfileString(section, key, "", temp, 2048, _mFileName);
            return temp.ToString();
        }

        public void IniWriteValue(string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, _mFileName);
        }

        public int ReadInt(string section, string key, int defaultValue)
        {
            return GetPrivateProfileInt(section, key, defaultValue, _mFileName);
        }

        public void WriteString(string section, string key, string value)
        {
            IniWriteValue(section, key, value);
        }
    }
}
