// Stand-in for a lock encoder (a device) as PMSPlus's MELREVIO services load it for LockInterfaceCode
// MELREVIO: MELREVIOproj.dll with LockNameSpace.LockInterfaceInvoke. The card lying in the encoder
// is the file LockCard.json beside this assembly (the lock table it was made from). Each call takes
// the lock table and the card data and answers text holding "Success" or the failure.
using System.Collections;
using System.IO;
using Newtonsoft.Json;

namespace LockNameSpace
{
    public class LockInterfaceInvoke
    {
        private static readonly string CardFile = Path.Combine(Path.GetDirectoryName(typeof(LockInterfaceInvoke).Assembly.Location), "LockCard.json");

        public string InitDevice(Hashtable lockerParamInfo, ref string cardData)
        {
            return "Success";
        }

        public string MakeLockCard(Hashtable lockerParamInfo, ref string cardData)
        {
            cardData = JsonConvert.SerializeObject(lockerParamInfo);
            File.WriteAllText(CardFile, cardData);
            lockerParamInfo["LockNum"] = lockerParamInfo["RoomNumber"];
            return "Success";
        }

        public string ReadLockCard(Hashtable lockerParamInfo, ref string cardData)
        {
            if (!File.Exists(CardFile)) return "读卡失败：未放卡或空白卡";
            cardData = File.ReadAllText(CardFile);
            lockerParamInfo["LockNum"] = JsonConvert.DeserializeObject<Hashtable>(cardData)["RoomNumber"];
            return "Success";
        }

        public string ClearLockCard(Hashtable lockerParamInfo, ref string cardData)
        {
            if (!File.Exists(CardFile)) return "销卡失败：未放卡或空白卡";
            cardData = File.ReadAllText(CardFile);
            File.Delete(CardFile);
            return "Success";
        }
    }
}
