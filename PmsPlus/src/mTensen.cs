/*
 * Reads an identity card by trading values through the TensenInfo section of Setting.ini. It
 * writes a ReadTensenIdCard command and a start time. It then rereads IdCardInfo until that key
 * holds text, and nothing in this method writes that key. After that it clears the command,
 * records an end time, and rebuilds the card JSON with renamed keys and reformatted dates. Any
 * exception, such as a short date or a missing key, is returned as a code "-11" JSON error.
 */
using Comm;
using System;
using PmsPlus;
using System.Security;
using System.Net.Security;
using System.IO;
using System.IO.Ports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PmsPlus
{
    class mTensen
    {
        /// <summary>
        /// 腾信身份证阅读器调用入口
        /// </summary>
        /// <returns></returns>
        public string tensenInfo()
        {
            string resultstr = string.Empty;

            try
            {

                string json = string.Empty;

                string truename = string.Empty;

                string sex = string.Empty;

                string nation = string.Empty;

                string birthday = string.Empty;

                string idCard = string.Empty;

                string address = string.Empty;

                string office = string.Empty;

                string createTime = string.Empty;

                string validDate = string.Empty;

                string strValidDate = string.Empty;


                // Path is the base directory plus "\Setting.ini"; the same file is used for both
                // the request and the reply.
                IniFile m_ObjIniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "\\Setting.ini");

                m_ObjIniFile.IniWriteValue("TensenInfo", "Cmd", "ReadTensenIdCard");


                m_ObjIniFile.IniWriteValue("TensenInfo", "StartTime", DateTime.Now.ToString());


                // No delay or attempt limit: the method returns only after IdCardInfo becomes
                // non-empty or something throws.
                while (resultstr == "")
                {

                    json = m_ObjIniFile.IniReadValue("TensenInfo", "IdCardInfo").Trim();

                    if (json != "")
                    {
                        // Clearing Cmd once data is found withdraws the read request written
                        // above.
                        m_ObjIniFile.IniWriteValue("TensenInfo", "Cmd", "");

                        m_ObjIniFile.IniWriteValue("TensenInfo", "EndTime", DateTime.Now.ToString());

                        JObject jsonobj = (JObject)JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(json)));

                        truename = jsonobj["truename"].ToString();

                        sex = jsonobj["sex"].ToString();

                        nation = jsonobj["nation"].ToString();

                        birthday = jsonobj["birthday"].ToString();

                        // Expects at least ten characters with year, month and day at fixed
                        // offsets, e.g. "1990-01-02" becomes "1990年01月02日".
                        birthday = birthday.Substring(0, 4) + "年" + birthday.Substring(5, 2) + "月" + birthday.Substring(8, 2) + "日";

                        idCard = jsonobj["idCard"].ToString();

                        address = jsonobj["address"].ToString();

                        office = jsonobj["office"].ToString();

                        createTime = jsonobj["createTime"].ToString();

                        validDate = jsonobj["validDate"].ToString();

                        // createTime "2015-03-04" and validDate "2035-03-04" give
                        // "2015.03.04-2035.03.04"; a string under ten characters throws
                        // ArgumentOutOfRangeException.
                        strValidDate = createTime.Substring(0, 4) + "." + createTime.Substring(5, 2) + "." + createTime.Substring(8, 2) + "-" + validDate.Substring(0, 4) + "." + validDate.Substring(5, 2) + "." + validDate.Substring(8, 2);

                        // Source keys are renamed on output: truename→Name, nation→Folk,
                        // idCard→CardNo, office→Police; JPGBuffer is always empty.
                        resultstr = "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";

                        resultstr = resultstr + "\"Name\":\"" + truename + "\"";

                        resultstr = resultstr + ",\"Sex\":\"" + sex + "\"";

                        resultstr = resultstr + ",\"Folk\":\"" + nation + "\"";

                        resultstr = resultstr + ",\"Born\":\"" + birthday + "\"";

                        resultstr = resultstr + ",\"CardNo\":\"" + idCard + "\"";

                        resultstr = resultstr + ",\"Address\":\"" + address + "\"";

                        resultstr = resultstr + ",\"Police\":\"" + office + "\"";

                        resultstr = resultstr + ",\"BeginEnd\":\"" + strValidDate + "\"";

                        resultstr = resultstr + ",\"JPGBuffer\":\"\"}}";

                    }

                }

                return resultstr;
            }
            catch (Exception err)
            {
                // The message is later passed through JsonConvert.ToString, which quotes and
                // escapes it so the error stays valid JSON.
                resultstr = "腾信身份证阅读器读身份证失败:" + err.Message;

                // Read failures use code -11.
                resultstr = "{\"code\":\"-11\",\"msg\":" + JsonConvert.ToString(resultstr) + ",\"data\":null}";
                return resultstr;
            }
        }
    }

}
