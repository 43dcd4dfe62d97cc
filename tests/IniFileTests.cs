using System.IO;
using Comm;
using Xunit;

namespace Tests
{
    /// <summary>Comm's IniFile through the kernel32 stand-in.</summary>
    public class IniFileTests
    {
        [Fact]
        public void ReadsAndWritesSettings()
        {
            string file = Path.Combine(Path.GetTempPath(), "pms_ini_test.ini");
            File.WriteAllText(file, "; comment\n[Setting]\nAuth = abc \nport=1002\n[Other]\nport=7\n");
            var ini = new IniFile(file.Replace('/', '\\'));
            Assert.Equal("abc", ini.IniReadValue("setting", "AUTH"));
            Assert.Equal(1002, ini.ReadInt("Setting", "port", 1001));
            Assert.Equal(1001, ini.ReadInt("Setting", "missing", 1001));
            Assert.Equal("", ini.IniReadValue("Nowhere", "port"));
            ini.WriteString("Setting", "auth", "xyz");
            ini.IniWriteValue("Setting", "bbid", "2.0");
            ini.IniWriteValue("New", "key", "v");
            Assert.Equal("xyz", ini.IniReadValue("Setting", "auth"));
            Assert.Equal("2.0", ini.IniReadValue("Setting", "bbid"));
            Assert.Equal("v", ini.IniReadValue("New", "key"));
            Assert.Equal(7, ini.ReadInt("Other", "port", 0));
            File.Delete(file);
            new IniFile(file).IniWriteValue("Setting", "auth", "new");
            Assert.Equal("[Setting]\nauth=new\n", File.ReadAllText(file));
        }
    }
}
