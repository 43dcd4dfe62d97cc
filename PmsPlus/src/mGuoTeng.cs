/*
 * Builds fixed JSON failure strings. GetGuoTengInfo returns the same code "-1" failure on every
 * call. GetErrInfo maps flags 0 to -10 to messages with codes "-1" or "-2".
 */
namespace PmsPlus
{
    class mGuoTeng
    {
        public string strCardInfo = string.Empty;

        public string GetGuoTengInfo()//国腾sdk读卡
        {
            // With no format arguments, string.Format only turns the doubled braces into literal
            // ones, giving {"code":"-1","msg":"失败!","data":null}.
            return string.Format("{{\"code\":\"-1\",\"msg\":\"失败!\",\"data\":null}}");
        }
        private string GetErrInfo(long lFlag)
        {
            string strInfo = string.Empty;
            // Flags 0 and -1 produce the identical code "-1" result.
            if (lFlag == 0)
            {
                strInfo = string.Format("{{\"code\":\"-1\",\"msg\":\"失败!\",\"data\":null}}");
            }
            else if (lFlag == -1)
            {
                strInfo = string.Format("{{\"code\":\"-1\",\"msg\":\"失败!\",\"data\":null}}");
            }
            else if (lFlag == -2)
            {
                // Flags -2 to -10 all use code "-2" and differ only in msg; -8 and -9 share one
                // message.
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"未授权机具!\",\"data\":null}}");
            }
            else if (lFlag == -3)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"取消输入序列号!\",\"data\":null}}");
            }
            else if (lFlag == -4)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"取sam状态失败!\",\"data\":null}}");
            }
            else if (lFlag == -5)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"取samID失败!\",\"data\":null}}");
            }
            else if (lFlag == -6)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"找卡错误!\",\"data\":null}}");
            }
            else if (lFlag == -7)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"选卡错误!\",\"data\":null}}");
            }
            else if (lFlag == -8)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"读取基本信息错误,请重新放卡!\",\"data\":null}}");
            }
            else if (lFlag == -9)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"读取基本信息错误,请重新放卡!\",\"data\":null}}");
            }
            else if (lFlag == -10)
            {
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"读取MNG信息错误!\",\"data\":null}}");
            }
            else
            {
                // Any other flag, positive or below -10, falls through to code "-2" with an
                // unknown-error message.
                strInfo = string.Format("{{\"code\":\"-2\",\"msg\":\"未知错误!\",\"data\":null}}");
            }
            return strInfo;
        }
    }
}
