/*
 * Builds a fixed lookup list of 58 name/ID pairs as an ObservableCollection of NationInfo, with
 * IDs running from the string "1" to the string "58" in list order. Each call to InitNation
 * creates a new collection and new NationInfo objects, so callers share no state. NationInfo is a
 * plain holder of two string properties.
 */
using System.Collections.ObjectModel;

namespace IdWelnoBex
{
    public class Nations
    {
        /// <summary>
        /// Returns a fresh collection on each call, so one caller adding, removing or reordering
        /// items does not affect another. IDs are strings, so lookups must compare text, and
        /// sorting by NationId as text puts "10" before "2".
        /// </summary>
        public static ObservableCollection<NationInfo> InitNation()
        {
            // Entries run in ID order with no gaps, so an item's index is its ID minus one: index
            // 0 holds ID "1", and index 57, the last, holds ID "58".
            return new ObservableCollection<NationInfo>() {
                    new NationInfo{Nation="汉",NationId="1"},new NationInfo{Nation="蒙古",NationId="2"},new NationInfo{Nation="回",NationId="3"},new NationInfo{Nation="藏",NationId="4"},
                    new NationInfo{Nation="维吾尔",NationId="5"},new NationInfo{Nation="苗",NationId="6"},new NationInfo{Nation="彝",NationId="7"},new NationInfo{Nation="壮",NationId="8"},
                    new NationInfo{Nation="布依",NationId="9"},new NationInfo{Nation="朝鲜",NationId="10"},new NationInfo{Nation="满",NationId="11"},new NationInfo{Nation="侗",NationId="12"},
                    new NationInfo{Nation="瑶",NationId="13"},new NationInfo{Nation="白",NationId="14"},new NationInfo{Nation="土家",NationId="15"},new NationInfo{Nation="哈尼",NationId="16"},
                    new NationInfo{Nation="哈萨克",NationId="17"},new NationInfo{Nation="傣",NationId="18"},new NationInfo{Nation="黎",NationId="19"},new NationInfo{Nation="傈僳",NationId="20"},
                    new NationInfo{Nation="佤",NationId="21"},new NationInfo{Nation="畲",NationId="22"},new NationInfo{Nation="高山",NationId="23"},new NationInfo{Nation="拉祜",NationId="24"},
                    new NationInfo{Nation="水",NationId="25"},new NationInfo{Nation="东乡",NationId="26"},new NationInfo{Nation="纳西",NationId="27"},new NationInfo{Nation="景颇",NationId="28"},
                    new NationInfo{Nation="柯尔克孜",NationId="29"},new NationInfo{Nation="土",NationId="30"},new NationInfo{Nation="达斡尔",NationId="31"},new NationInfo{Nation="仫佬",NationId="32"},
                    new NationInfo{Nation="羌",NationId="33"},new NationInfo{Nation="布朗",NationId="34"},new NationInfo{Nation="撒拉",NationId="35"},new NationInfo{Nation="毛南",NationId="36"},
                    new NationInfo{Nation="仡佬",NationId="37"},new NationInfo{Nation="锡伯",NationId="38"},new NationInfo{Nation="阿昌",NationId="39"},new NationInfo{Nation="普米",NationId="40"},
                    new NationInfo{Nation="塔吉克",NationId="41"},new NationInfo{Nation="怒",NationId="42"},new NationInfo{Nation="乌孜别克",NationId="43"},new NationInfo{Nation="俄罗斯",NationId="44"},
                    new NationInfo{Nation="鄂温克",NationId="45"},new NationInfo{Nation="德昂",NationId="46"},new NationInfo{Nation="保安",NationId="47"},new NationInfo{Nation="裕固",NationId="48"},
                    new NationInfo{Nation="京",NationId="49"},new NationInfo{Nation="塔塔尔",NationId="50"},new NationInfo{Nation="独龙",NationId="51"},new NationInfo{Nation="鄂伦春",NationId="52"},
                    new NationInfo{Nation="赫哲",NationId="53"},new NationInfo{Nation="门巴",NationId="54"},new NationInfo{Nation="珞巴",NationId="55"},new NationInfo{Nation="基诺",NationId="56"},
                    new NationInfo{Nation="其他",NationId="57"},new NationInfo{Nation="外国血统中国籍人士",NationId="58"}
                            };
        }
    }

    /// <summary>
    /// Has no change notification. The collection reports items that are added or removed, but
    /// setting Nation or NationId on an item already in it raises no event.
    /// </summary>
    public class NationInfo
    {
        private string _nation;
        private string _nationid;

        /// <summary>
        /// Leaves both fields null. InitNation's object initializers call it first and then set
        /// both properties.
        /// </summary>
        public NationInfo()
        {
        }

        public string Nation
        {
            get { return _nation; }
            set { _nation = value; }
        }
        public string NationId
        {
            get { return _nationid; }
            set { _nationid = value; }
        }
    }
}
