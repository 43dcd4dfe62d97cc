/*
 * Supplies a fixed table of nation names and their numeric string codes for use with the identity
 * card reader. InitNation builds a fresh ObservableCollection of NationInfo items on each call,
 * filled in code order from "1" to "58". Callers can bind that collection or search it by NationId
 * or Nation. NationInfo is a plain name-and-code holder with no behavior of its own.
 */
using System.Collections.ObjectModel;

namespace IJinlun_new
{
    /// <summary>
    /// Holds no state; the table exists only inside what InitNation returns.
    /// </summary>
    public class Nations
    {
        /// <summary>
        /// 初始化身证器件中民族
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<NationInfo> InitNation()
        {
            // A new collection per call means that one caller adding, removing or reordering items
            // never changes the list another caller gets.
            ObservableCollection<NationInfo> Nationcol = new ObservableCollection<NationInfo>();
            //身证器中民族编码列表
            Nationcol.Add(new NationInfo() { Nation = "汉", NationId = "1" });
            // Codes run without gaps, each one above the previous entry, so code n is the n-th
            // item at index n-1; for example "3" sits at index 2.
            Nationcol.Add(new NationInfo() { Nation = "蒙古", NationId = "2" });
            Nationcol.Add(new NationInfo() { Nation = "回", NationId = "3" });
            Nationcol.Add(new NationInfo() { Nation = "藏", NationId = "4" });
            Nationcol.Add(new NationInfo() { Nation = "维吾尔", NationId = "5" });
            Nationcol.Add(new NationInfo() { Nation = "苗", NationId = "6" });
            Nationcol.Add(new NationInfo() { Nation = "彝", NationId = "7" });
            Nationcol.Add(new NationInfo() { Nation = "壮", NationId = "8" });
            Nationcol.Add(new NationInfo() { Nation = "布依", NationId = "9" });
            Nationcol.Add(new NationInfo() { Nation = "朝鲜", NationId = "10" });
            Nationcol.Add(new NationInfo() { Nation = "满", NationId = "11" });
            Nationcol.Add(new NationInfo() { Nation = "侗", NationId = "12" });
            Nationcol.Add(new NationInfo() { Nation = "瑶", NationId = "13" });
            Nationcol.Add(new NationInfo() { Nation = "白", NationId = "14" });
            Nationcol.Add(new NationInfo() { Nation = "土家", NationId = "15" });
            Nationcol.Add(new NationInfo() { Nation = "哈尼", NationId = "16" });
            Nationcol.Add(new NationInfo() { Nation = "哈萨克", NationId = "17" });
            Nationcol.Add(new NationInfo() { Nation = "傣", NationId = "18" });
            Nationcol.Add(new NationInfo() { Nation = "黎", NationId = "19" });
            Nationcol.Add(new NationInfo() { Nation = "傈僳", NationId = "20" });
            Nationcol.Add(new NationInfo() { Nation = "佤", NationId = "21" });
            Nationcol.Add(new NationInfo() { Nation = "畲", NationId = "22" });
            Nationcol.Add(new NationInfo() { Nation = "高山", NationId = "23" });
            Nationcol.Add(new NationInfo() { Nation = "拉祜", NationId = "24" });
            Nationcol.Add(new NationInfo() { Nation = "水", NationId = "25" });
            Nationcol.Add(new NationInfo() { Nation = "东乡", NationId = "26" });
            Nationcol.Add(new NationInfo() { Nation = "纳西", NationId = "27" });
            Nationcol.Add(new NationInfo() { Nation = "景颇", NationId = "28" });
            Nationcol.Add(new NationInfo() { Nation = "柯尔克孜", NationId = "29" });
            Nationcol.Add(new NationInfo() { Nation = "土", NationId = "30" });
            Nationcol.Add(new NationInfo() { Nation = "达斡尔", NationId = "31" });
            Nationcol.Add(new NationInfo() { Nation = "仫佬", NationId = "32" });
            Nationcol.Add(new NationInfo() { Nation = "羌", NationId = "33" });
            Nationcol.Add(new NationInfo() { Nation = "布朗", NationId = "34" });
            Nationcol.Add(new NationInfo() { Nation = "撒拉", NationId = "35" });
            Nationcol.Add(new NationInfo() { Nation = "毛南", NationId = "36" });
            Nationcol.Add(new NationInfo() { Nation = "仡佬", NationId = "37" });
            Nationcol.Add(new NationInfo() { Nation = "锡伯", NationId = "38" });
            Nationcol.Add(new NationInfo() { Nation = "阿昌", NationId = "39" });
            Nationcol.Add(new NationInfo() { Nation = "普米", NationId = "40" });
            Nationcol.Add(new NationInfo() { Nation = "塔吉克", NationId = "41" });
            Nationcol.Add(new NationInfo() { Nation = "怒", NationId = "42" });
            Nationcol.Add(new NationInfo() { Nation = "乌孜别克", NationId = "43" });
            Nationcol.Add(new NationInfo() { Nation = "俄罗斯", NationId = "44" });
            Nationcol.Add(new NationInfo() { Nation = "鄂温克", NationId = "45" });
            Nationcol.Add(new NationInfo() { Nation = "德昂", NationId = "46" });
            Nationcol.Add(new NationInfo() { Nation = "保安", NationId = "47" });
            Nationcol.Add(new NationInfo() { Nation = "裕固", NationId = "48" });
            Nationcol.Add(new NationInfo() { Nation = "京", NationId = "49" });
            Nationcol.Add(new NationInfo() { Nation = "塔塔尔", NationId = "50" });
            Nationcol.Add(new NationInfo() { Nation = "独龙", NationId = "51" });
            Nationcol.Add(new NationInfo() { Nation = "鄂伦春", NationId = "52" });
            Nationcol.Add(new NationInfo() { Nation = "赫哲", NationId = "53" });
            Nationcol.Add(new NationInfo() { Nation = "门巴", NationId = "54" });
            Nationcol.Add(new NationInfo() { Nation = "珞巴", NationId = "55" });
            Nationcol.Add(new NationInfo() { Nation = "基诺", NationId = "56" });
            // Entries "57" and "58" are catch-alls, for other nations and for Chinese citizens of
            // foreign origin, rather than single nations.
            Nationcol.Add(new NationInfo() { Nation = "其他", NationId = "57" });
            Nationcol.Add(new NationInfo() { Nation = "外国血统中国籍人士", NationId = "58" });
            // The result always holds exactly 58 items. NationId values are strings, so a lookup
            // must compare against "7" rather than the number 7, and a padded "07" would not match
            // an ordinal string comparison.
            return Nationcol;
        }

    }



    /// <summary>
    /// Mutable holder for one table row; both properties are null until assigned, and either can be
    /// changed later.
    /// </summary>
    public class NationInfo
    {
        private string _nation;
        private string _nationid;

        /// <summary>
        /// 名称
        /// </summary>
        public string Nation
        {
            // Nation holds the name without the 族 suffix, for example "汉" for code "1".
            get { return _nation; }
            set { _nation = value; }
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string NationId
        {
            // NationId is the code as text, and nothing checks it against the table, so any string
            // can be stored.
            get { return _nationid; }
            set { _nationid = value; }
        }

    }

}
