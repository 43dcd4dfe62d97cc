using System;
using System.IO;

namespace Tests
{
    /// <summary>Lays a card on the reader stand-ins (the card file of stubs/native/card.h), or takes it away.</summary>
    public static class Card
    {
        public static readonly string File = Path.Combine(Path.GetTempPath(), "pms_card_" + System.Diagnostics.Process.GetCurrentProcess().Id + ".txt");

        static Card() { Environment.SetEnvironmentVariable("PMS_CARD_FILE", File); }

        public static void Put(string type = "", string nation = "汉")
        {
            System.IO.File.WriteAllText(File, string.Join("\n", "张三", "男", nation, "19900521", "北京市东城区一号", "110101199005211234",
                "北京市公安局", "20200101", "20400101", type) + "\n");
        }

        public static void Remove() { System.IO.File.Delete(File); }
    }
}
