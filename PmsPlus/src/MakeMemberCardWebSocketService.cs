/*
 * Makes a member card. The request JSON is bound to MemberCardModel, and its cardType and port
 * select the MemberReader DLL through MemberCardInterface.FileExists. MakeCard is then called with
 * the card number. The response stays success unless the DLL is absent or the driver reply is not
 * Success.
 */
using Newtonsoft.Json;

namespace PmsPlus
{
    class MakeMemberCardWebSocketService : Service
    {
        public override ResponseInfo OnTextFrame(string text)
        {
            ResponseInfo response = null;
            try
            {
                response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");

                MemberCardModel memberCardInfo = JsonConvert.DeserializeObject<MemberCardModel>(text);//将json字符串转成对象
                string uid = string.Empty;

                // 文件是否存在
                if (!MemberCardInterface.FileExists(memberCardInfo.cardType, memberCardInfo.port))
                {
                    response.errcode = ErrorCodeConstant.FILENOTEXIST;
                    response.errmsg = "会员卡接口文件不存在，请检查或重新下载";
                }
                else
                {
                    string resultStr;
                    // The returned uid is not placed in the response.
                    MemberCardInterface.MakeCard(out resultStr, memberCardInfo.cardNo, out uid);
                    if (!resultStr.Equals(Service.Success))
                    {
                        response.errcode = ErrorCodeConstant.MAKEMEMBERCARDERROR;
                        response.errmsg = resultStr;
                    }
                }

                return response;
            }
            catch (System.Exception ex)
            {
                response.errcode = ErrorCodeConstant.INITPARAMERROR;
                response.errmsg = ex.Message;
                return response;
            }
        }
    }
}
