// Stand-in for a police upload system as PMSPlus loads it for interfaceType StubPolice:
// PoliceConnect\StubPolice\StubPolice.dll with PoliceNamePace.PoliceInterFaceInvoke. Each action
// keeps what it gets (the action, the configs and the guest info) as a line of PoliceRecords.txt
// beside this assembly.
using System.Collections;
using System.IO;
using Newtonsoft.Json;

namespace PoliceNamePace
{
    public class PoliceInterFaceInvoke
    {
        private static readonly string Records = Path.Combine(Path.GetDirectoryName(typeof(PoliceInterFaceInvoke).Assembly.Location), "PoliceRecords.txt");

        private static string Keep(string action, Hashtable configs, Hashtable guestinfo, string guestid)
        {
            File.AppendAllText(Records, JsonConvert.SerializeObject(new { action, configs, guestinfo, guestid }) + "\n");
            return "Success";
        }

        /// <summary>入住上传</summary>
        public string CheckIn(Hashtable configs, Hashtable guestinfo, string guestid)
        {
            return Keep("CheckIn", configs, guestinfo, guestid);
        }

        /// <summary>退房上传</summary>
        public string CheckOut(Hashtable configs, Hashtable guestinfo, string guestid)
        {
            return Keep("CheckOut", configs, guestinfo, guestid);
        }
    }
}
