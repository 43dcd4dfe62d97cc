/*
 * Reads a member card number for a websocket text frame. An empty cardType is rejected first. The
 * interface file is then checked with MemberCardInterface.FileExists. Only then is
 * MemberCardInterface.ReadCard called, and its result string goes into MemberCardInfo.cardNo. Any
 * exception is reported as INITPARAMERROR with the exception text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PmsPlus
{
    internal class ReadMemberCardWebSocketService : Service
    {

        public override ResponseInfo OnTextFrame(string text)
        {
            //2.创建发送字符串返回对象
            ResponseInfo response = null;
            try
            {
                response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");
                MemberCardModel json = JsonConvert.DeserializeObject<MemberCardModel>(text);
                // Null and "" are both treated as "no card type set" and stop before any file
                // lookup.
                if (string.IsNullOrEmpty(json.cardType))
                {
                    response.errcode = ErrorCodeConstant.UNDEFINEDCARDTYPE;
                    response.errmsg = "未设置会员卡类型";
                }
                else if (!MemberCardInterface.FileExists(json.cardType, json.port))
                {
                    //接口文件不存在
                    response.errcode = ErrorCodeConstant.FILENOTEXIST;
                    response.errmsg = "会员卡接口文件不存在，请检查或重新下载";
                }
                else
                {
                    //调用读卡
                    string resultMsg;
                    // The returned string is the card number itself and is only used when resultMsg
                    // equals Success.
                    string result = MemberCardInterface.ReadCard(out resultMsg);
                    // If the interface returns a null resultMsg, Equals throws and the catch
                    // reports INITPARAMERROR.
                    if (resultMsg.Equals(Success))
                    {
                        MemberCardInfo cardInfo = new MemberCardInfo();
                        cardInfo.cardNo = result;
                        response.data = cardInfo;
                    }
                    else
                    {
                        //调用接口失败，错误信息为resultMsg
                        response.errcode = ErrorCodeConstant.READMEMBERCARDERROR;
                        response.errmsg = resultMsg;
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                response.errcode = ErrorCodeConstant.INITPARAMERROR;
                response.errmsg = ex.Message;
                return response;
            }


        }
    }




    /// <summary>
    /// Request body for member card reads; only cardType and port are read by the service above.
    /// </summary>
    internal class MemberCardModel
    {
        public string cardType
        {
            get;
            set;
        }

        public string port
        {
            get;
            set;
        }

        public string cardNo
        {
            get;
            set;
        }
    }
}
