/*
 * Turns a numeric failure flag into a JSON error string with null data. Flags -1, -2 and -3 keep
 * their own codes; any other value, including 0 or 5, gives code "-12".
 */
using PmsPlus;

namespace PmsPlus
{
    class mAVA5IdCard
    {
        public string GetErrInfo(long lFlag)
        {
            string strInfo = string.Empty;
            if (lFlag == -1)
            {
                strInfo = "{\"code\":\"-1\",\"msg\":\"加载失败!\",\"data\":null}";
            }
            else if (lFlag == -2)
            {
                strInfo = "{\"code\":\"-2\",\"msg\":\"识别证件失败!\",\"data\":null}";
            }
            else if (lFlag == -3)
            {
                strInfo = "{\"code\":\"-3\",\"msg\":\"拍照识别二代证背面失败!\",\"data\":null}";
            }
            else
            {
                strInfo = "{\"code\":\"-12\",\"msg\":\"未知错误!\",\"data\":null}";
            }
            return strInfo;
        }
    }
}
