/*
 * Implements Config over the LocalMachine registry hive. Each section is a subkey under the root
 * path given at construction, and each name is a value inside that subkey.
 */
using Microsoft.Win32;

namespace PmsPlus.mainService.common
{
    /// <summary>
    /// 从注册表国读取和设置配置
    /// </summary>
    public class RegConfig : Config
    {
        private readonly string RootConfigRegistryPath;

        internal RegConfig(string registryPath)
        {
            RootConfigRegistryPath = registryPath;
        }

        public override string ReadValue(string section, string name)
        {
            var machineKey = Registry.LocalMachine;
            // CreateSubKey opens or creates the section key, so even a read creates it and needs
            // write access to LocalMachine; a missing value returns "".
            using var subKey = machineKey.CreateSubKey(RootConfigRegistryPath + "\\" + section);
            if (subKey == null)
            {
                return "";
            }
            var value = subKey.GetValue(name);
            machineKey.Close();
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }

        public override void WriteValue(string section, string name, string strVal)
        {
            var machineKey = Registry.LocalMachine;
            using var subKey = machineKey.CreateSubKey(RootConfigRegistryPath + "\\" + section);
            if (subKey == null)
            {
                return;
            }
            // Stored as a string value.
            subKey.SetValue(name, strVal);
            machineKey.Close();
        }

        public override void DeleteValue(string section, string name)
        {
            using var subKey = Registry.LocalMachine.OpenSubKey(RootConfigRegistryPath + "\\" + section, true);
            // The key is opened for writing; a missing section key or value is passed over without
            // throwing.
            subKey?.DeleteValue(name, false);
        }
    }
}
