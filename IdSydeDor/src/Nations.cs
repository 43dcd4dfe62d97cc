/*
 * Builds the lookup table that ReadCardId uses to turn the nation text from the card into a code.
 * The names are written without the 族 suffix and must equal the card text exactly, since the
 * lookup compares with == and does no trimming. Codes run from "1" to "58" in order of insertion.
 * Each call returns a new collection, so a caller that changes the list does not affect later
 * lookups.
 */
using System.Collections.ObjectModel;

namespace IdSydeDor
{
    public class Nations
    {
        /// <summary>
        /// Allocates all 58 entries on every call, and ReadCardId calls it once per successful
        /// read. The search over the result is linear.
        /// </summary>
        public static ObservableCollection<NationInfo> InitNation()
        {
            // An ObservableCollection keeps insertion order. First returns the earliest match, and
            // the names here are all distinct, so each name has exactly one code.
            ObservableCollection<NationInfo> nations = new ObservableCollection<NationInfo>();
            // Codes are strings, so "10" compares as text and is written into the JSON without
            // conversion.
            nations.Add(new NationInfo() { Nation = "汉", NationId = "1" });
            nations.Add(new NationInfo() { Nation = "蒙古", NationId = "2" });
            nations.Add(new NationInfo() { Nation = "回", NationId = "3" });
            nations.Add(new NationInfo() { Nation = "藏", NationId = "4" });
            nations.Add(new NationInfo() { Nation = "维吾尔", NationId = "5" });
            nations.Add(new NationInfo() { Nation = "苗", NationId = "6" });
            nations.Add(new NationInfo() { Nation = "彝", NationId = "7" });
            nations.Add(new NationInfo() { Nation = "壮", NationId = "8" });
            nations.Add(new NationInfo() { Nation = "布依", NationId = "9" });
            nations.Add(new NationInfo() { Nation = "朝鲜", NationId = "10" });
            nations.Add(new NationInfo() { Nation = "满", NationId = "11" });
            nations.Add(new NationInfo() { Nation = "侗", NationId = "12" });
            nations.Add(new NationInfo() { Nation = "瑶", NationId = "13" });
            nations.Add(new NationInfo() { Nation = "白", NationId = "14" });
            nations.Add(new NationInfo() { Nation = "土家", NationId = "15" });
            nations.Add(new NationInfo() { Nation = "哈尼", NationId = "16" });
            nations.Add(new NationInfo() { Nation = "哈萨克", NationId = "17" });
            nations.Add(new NationInfo() { Nation = "傣", NationId = "18" });
            nations.Add(new NationInfo() { Nation = "黎", NationId = "19" });
            nations.Add(new NationInfo() { Nation = "傈僳", NationId = "20" });
            nations.Add(new NationInfo() { Nation = "佤", NationId = "21" });
            nations.Add(new NationInfo() { Nation = "畲", NationId = "22" });
            nations.Add(new NationInfo() { Nation = "高山", NationId = "23" });
            nations.Add(new NationInfo() { Nation = "拉祜", NationId = "24" });
            nations.Add(new NationInfo() { Nation = "水", NationId = "25" });
            nations.Add(new NationInfo() { Nation = "东乡", NationId = "26" });
            nations.Add(new NationInfo() { Nation = "纳西", NationId = "27" });
            nations.Add(new NationInfo() { Nation = "景颇", NationId = "28" });
            nations.Add(new NationInfo() { Nation = "柯尔克孜", NationId = "29" });
            nations.Add(new NationInfo() { Nation = "土", NationId = "30" });
            nations.Add(new NationInfo() { Nation = "达斡尔", NationId = "31" });
            nations.Add(new NationInfo() { Nation = "仫佬", NationId = "32" });
            nations.Add(new NationInfo() { Nation = "羌", NationId = "33" });
            nations.Add(new NationInfo() { Nation = "布朗", NationId = "34" });
            nations.Add(new NationInfo() { Nation = "撒拉", NationId = "35" });
            nations.Add(new NationInfo() { Nation = "毛南", NationId = "36" });
            nations.Add(new NationInfo() { Nation = "仡佬", NationId = "37" });
            nations.Add(new NationInfo() { Nation = "锡伯", NationId = "38" });
            nations.Add(new NationInfo() { Nation = "阿昌", NationId = "39" });
            nations.Add(new NationInfo() { Nation = "普米", NationId = "40" });
            nations.Add(new NationInfo() { Nation = "塔吉克", NationId = "41" });
            nations.Add(new NationInfo() { Nation = "怒", NationId = "42" });
            nations.Add(new NationInfo() { Nation = "乌孜别克", NationId = "43" });
            nations.Add(new NationInfo() { Nation = "俄罗斯", NationId = "44" });
            nations.Add(new NationInfo() { Nation = "鄂温克", NationId = "45" });
            nations.Add(new NationInfo() { Nation = "德昂", NationId = "46" });
            nations.Add(new NationInfo() { Nation = "保安", NationId = "47" });
            nations.Add(new NationInfo() { Nation = "裕固", NationId = "48" });
            nations.Add(new NationInfo() { Nation = "京", NationId = "49" });
            nations.Add(new NationInfo() { Nation = "塔塔尔", NationId = "50" });
            nations.Add(new NationInfo() { Nation = "独龙", NationId = "51" });
            nations.Add(new NationInfo() { Nation = "鄂伦春", NationId = "52" });
            nations.Add(new NationInfo() { Nation = "赫哲", NationId = "53" });
            nations.Add(new NationInfo() { Nation = "门巴", NationId = "54" });
            nations.Add(new NationInfo() { Nation = "珞巴", NationId = "55" });
            nations.Add(new NationInfo() { Nation = "基诺", NationId = "56" });
            // The last two entries, codes "57" and "58", are not ethnic group names; they still
            // match only when the card text equals them exactly.
            nations.Add(new NationInfo() { Nation = "其他", NationId = "57" });
            nations.Add(new NationInfo() { Nation = "外国血统中国籍人士", NationId = "58" });
            return nations;
        }
    }
}
