/*
 * Reads an identity card for a websocket text frame. The request's cardType and port are checked
 * with IDCardInterface.FileExists. IDCardInterface.ReadCard then returns a Hashtable, which is
 * copied into an IdCardInfo. Errors become FILENOTEXIST, READIDCARDERROR with the interface
 * message, or INITPARAMERROR for any exception.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PmsPlus
{
    internal class ReadIDCardWebSocketService : Service
    {

        public override ResponseInfo OnTextFrame(string text)
        {


            //2.创建发送字符串返回对象
            ResponseInfo response = null;
            try
            {
                response = new ResponseInfo(ErrorCodeConstant.OKCODE, ErrorCodeConstant.OKMSG, "");

                // A body of "null" yields a null model; the next line then throws, and the catch
                // reports INITPARAMERROR.
                IDCardModel json = JsonConvert.DeserializeObject<IDCardModel>(text);
                if (!IDCardInterface.FileExists(json.cardType, json.port))
                {
                    //接口文件不存在
                    response.errcode = ErrorCodeConstant.FILENOTEXIST;
                    response.errmsg = "接口文件不存在，请检查或重新下载";
                }
                else
                {
                    //调用读卡
                    string resultMsg;
                    // The result table is only read when resultMsg equals Success; on failure it may be
                    // null.
                    Hashtable result = (Hashtable)IDCardInterface.ReadCard(out resultMsg);

                    if (resultMsg.Equals(Success))
                    {
                        IdCardInfo cardInfo = new IdCardInfo();
                        // Name, CertNo, Address and Nation must be present: a missing key returns
                        // null, ToString throws, and the catch handles it.
                        cardInfo.name = result["Name"].ToString().Trim();
                        // A missing Sex defaults to 0; a present value must be a boxed short, or
                        // the unboxing cast throws InvalidCastException.
                        cardInfo.sex = (short)(result["Sex"] ?? (short)0);
                        cardInfo.certNo = result["CertNo"].ToString().Trim();
                        // Birthday must be stored as a DateTime or be absent, in which case it
                        // stays null.
                        cardInfo.birthday = (DateTime?)result["Birthday"];
                        cardInfo.address = result["Address"].ToString().Trim();
                        if (result["Photo"] != null)
                        {
                            cardInfo.photo = (byte[])result["Photo"];
                        }

                        cardInfo.nation = result["Nation"].ToString().Trim();
                        response.data = cardInfo;
                    }
                    else
                    {
                        //调用接口失败，错误信息为resultMsg
                        response.errcode = ErrorCodeConstant.READIDCARDERROR;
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
    /// Request body for ID card reads; Json.NET fills these from the JSON keys cardType and port.
    /// </summary>
    internal class IDCardModel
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
    }
}
