// Stand-in for a lock encoder (a device) as PMSPlus loads it for Setting.ini CurrentLockType=StubLock:
// StubLockProj.dll with StubLockProj.StubLock. The card lying in the encoder is the file LockCard.json
// beside this assembly. Each call takes the JSON the services build and answers {"code","msg","lockNo"}.
using System.IO;
using Newtonsoft.Json.Linq;

namespace StubLockProj
{
    public class StubLock
    {
        private static readonly string CardFile = Path.Combine(Path.GetDirectoryName(typeof(StubLock).Assembly.Location), "LockCard.json");

        private static string Answer(string code, string msg, string lockNo)
        {
            return new JObject { ["code"] = code, ["msg"] = msg, ["lockNo"] = lockNo }.ToString();
        }

        public string MakeCard(string param)
        {
            JToken room = JObject.Parse(param)["Room_Data"];
            File.WriteAllText(CardFile, new JObject { ["RoomNumber"] = room["RoomNo"], ["LockBeginTime"] = room["Stime"], ["LockEndTime"] = room["Etime"] }.ToString());
            return Answer("0", "制卡成功", (string)room["RoomNo"]);
        }

        public string ReadCard(string param)
        {
            if (!File.Exists(CardFile)) return Answer("1", "读卡失败：未放卡或空白卡", "");
            return Answer("0", "读卡成功", (string)JObject.Parse(File.ReadAllText(CardFile))["RoomNumber"]);
        }

        public string CancelCard(string param)
        {
            if (!File.Exists(CardFile)) return Answer("1", "销卡失败：未放卡或空白卡", "");
            string room = (string)JObject.Parse(File.ReadAllText(CardFile))["RoomNumber"];
            File.Delete(CardFile);
            return Answer("0", "销卡成功", room);
        }
    }
}
