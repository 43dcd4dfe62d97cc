// Stand-in for a member-card encoder (a device) as PMSPlus loads it for cardType MemberEncoder:
// MemberReader\MemberEncoder\MemberEncoder.dll with MemberEncoder.MemberInterfaceInvoke. The card
// lying in the encoder is the file MemberCard.txt beside this assembly, holding the card number.
using System.IO;

namespace MemberEncoder
{
    public class MemberInterfaceInvoke
    {
        private static readonly string CardFile = Path.Combine(Path.GetDirectoryName(typeof(MemberInterfaceInvoke).Assembly.Location), "MemberCard.txt");

        public string MakeNewCard(ref string cardNo, string port)
        {
            if (string.IsNullOrEmpty(cardNo)) return "写卡失败：卡号为空";
            File.WriteAllText(CardFile, cardNo);
            return "Success";
        }

        public string ReadCardNo(ref string uid, string port)
        {
            if (!File.Exists(CardFile)) return "读卡失败：未放卡";
            uid = File.ReadAllText(CardFile);
            return "Success";
        }
    }
}
