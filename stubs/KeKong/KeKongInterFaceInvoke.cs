// Stand-in for a room-control system as PMSPlus loads it for the conf.ini [kekong] type StubKeKong:
// KeKong\StubKeKong\StubKeKong.dll with KeKongNamespace.KeKongInterFaceInvoke. DoAction keeps the
// table it gets as a line of KeKongRecords.txt beside this assembly.
using System.Collections;
using System.IO;
using Newtonsoft.Json;

namespace KeKongNamespace
{
    public class KeKongInterFaceInvoke
    {
        private static readonly string Records = Path.Combine(Path.GetDirectoryName(typeof(KeKongInterFaceInvoke).Assembly.Location), "KeKongRecords.txt");

        public string DoAction(Hashtable data, string result)
        {
            File.AppendAllText(Records, JsonConvert.SerializeObject(data) + "\n");
            return "Success";
        }
    }
}
