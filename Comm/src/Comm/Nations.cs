using System.Collections.ObjectModel;

namespace Comm
{
    /// <summary>
    /// 民族名称(带"族")与编码
    /// </summary>
    public class Nations
    {
        public static ObservableCollection<NationInfo> InitNation()
        {
            return new ObservableCollection<NationInfo>() {
                new NationInfo{Nation="汉族",NationId="1"}, new NationInfo{Nation="蒙古族",NationId="2"}, new NationInfo{Nation="回族",NationId="3"}, new NationInfo{Nation="藏族",NationId="4"},
                new NationInfo{Nation="维吾尔族",NationId="5"}, new NationInfo{Nation="苗族",NationId="6"}, new NationInfo{Nation="彝族",NationId="7"}, new NationInfo{Nation="壮族",NationId="8"},
                new NationInfo{Nation="布依族",NationId="9"}, new NationInfo{Nation="朝鲜族",NationId="10"}, new NationInfo{Nation="满族",NationId="11"}, new NationInfo{Nation="侗族",NationId="12"},
                new NationInfo{Nation="瑶族",NationId="13"}, new NationInfo{Nation="白族",NationId="14"}, new NationInfo{Nation="土家族",NationId="15"}, new NationInfo{Nation="哈尼族",NationId="16"},
                new NationInfo{Nation="哈萨克族",NationId="17"}, new NationInfo{Nation="傣族",NationId="18"}, new NationInfo{Nation="黎族",NationId="19"}, new NationInfo{Nation="傈僳族",NationId="20"},
                new NationInfo{Nation="佤族",NationId="21"}, new NationInfo{Nation="畲族",NationId="22"}, new NationInfo{Nation="高山族",NationId="23"}, new NationInfo{Nation="拉祜族",NationId="24"},
                new NationInfo{Nation="水族",NationId="25"}, new NationInfo{Nation="东乡族",NationId="26"}, new NationInfo{Nation="纳西族",NationId="27"}, new NationInfo{Nation="景颇族",NationId="28"},
                new NationInfo{Nation="柯尔克孜族",NationId="29"}, new NationInfo{Nation="土族",NationId="30"}, new NationInfo{Nation="达斡尔族",NationId="31"}, new NationInfo{Nation="仫佬族",NationId="32"},
                new NationInfo{Nation="羌族",NationId="33"}, new NationInfo{Nation="布朗族",NationId="34"}, new NationInfo{Nation="撒拉族",NationId="35"}, new NationInfo{Nation="毛南族",NationId="36"},
                new NationInfo{Nation="仡佬族",NationId="37"}, new NationInfo{Nation="锡伯族",NationId="38"}, new NationInfo{Nation="阿昌族",NationId="39"}, new NationInfo{Nation="普米族",NationId="40"},
                new NationInfo{Nation="塔吉克族",NationId="41"}, new NationInfo{Nation="怒族",NationId="42"}, new NationInfo{Nation="乌孜别克族",NationId="43"}, new NationInfo{Nation="俄罗斯族",NationId="44"},
                new NationInfo{Nation="鄂温克族",NationId="45"}, new NationInfo{Nation="德昂族",NationId="46"}, new NationInfo{Nation="保安族",NationId="47"}, new NationInfo{Nation="裕固族",NationId="48"},
                new NationInfo{Nation="京族",NationId="49"}, new NationInfo{Nation="塔塔尔族",NationId="50"}, new NationInfo{Nation="独龙族",NationId="51"}, new NationInfo{Nation="鄂伦春族",NationId="52"},
                new NationInfo{Nation="赫哲族",NationId="53"}, new NationInfo{Nation="门巴族",NationId="54"}, new NationInfo{Nation="珞巴族",NationId="55"}, new NationInfo{Nation="基诺族",NationId="56"},
                new NationInfo{Nation="其他",NationId="57"}, new NationInfo{Nation="外国血统中国籍人士",NationId="58"}
            };
        }
    }

    public class NationInfo
    {
        public string Nation { get; set; }
        public string NationId { get; set; }
    }
}
