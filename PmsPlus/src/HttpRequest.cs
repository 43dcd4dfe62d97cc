using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PmsPlus
{
    /// <summary>
    /// 云平台接口请求：签名参数、取token，GET/POST
    /// </summary>
    public class HttpRequest
    {
        public static string secretKey = "YOUR_SECRET_KEY";
        public static string trackingId = Guid.NewGuid().ToString("N");
        public static string method = "getToken";
        public static long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        public static string version = "1.0";

        /// <summary>
        /// Http GET请求，带上PubCom.accessToken；出错时返回""
        /// </summary>
        public static string HttpGet(string url)
        {
            string responseStr = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = 20000;
                request.Headers.Add("accessToken", PubCom.accessToken);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader streamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    responseStr = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                WriteLog.WriteLogMsg("HttpGet url:" + url + " error:" + ex.Message);
            }
            return responseStr;
        }

        /// <summary>
        /// Http POST请求，带上PubCom.accessToken
        /// </summary>
        public static string HttpPostFormWithToken(string url, string data)
        {
            return HttpPostForm(url, data, PubCom.accessToken);
        }

        #region Http POST请求
        /// <summary>
        /// Http POST请求
        /// </summary>
        /// <param name="url">url</param>
        /// <param name="data">传输数据</param>
        /// <returns></returns>
        public static string HttpPostForm(string url, string data, string token = null)
        {
            string responseStr = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
               
                request.Method = "POST";
                request.AllowAutoRedirect = true;
                request.Timeout = 20000;
                request.ContentType = "application/x-www-form-urlencoded";
                if (token != null)
                {
                    request.Headers.Add("accessToken", token);
                }

                string postData = data;
                byte[] byteData = Encoding.Default.GetBytes(postData);
                request.ContentLength = byteData.Length;
                
                using (Stream stm = request.GetRequestStream())
                {
                    stm.Write(byteData, 0, byteData.Length);
                    stm.Close();
                }


                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                Stream stream = response.GetResponseStream();
                //在此处读响应体数据，返回的字符串
                using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                {
                    responseStr = streamReader.ReadToEnd();
                    stream.Close();
                }
                response.Close();
            }
            catch (Exception ex)////报错时返回""
            {
                WriteLog.WriteLogMsg("HttpPostForm url:" + url +"  data: "+ data);
                WriteLog.WriteLogMsg("HttpPostForm error:" + ex.Message  + "StackTrace:"+ ex.StackTrace);
            }
            return responseStr;
        }
        #endregion

        /// <summary>
        /// 获取token：签名后POST到httpurl，code为200时返回data.accessToken，否则返回空
        /// </summary>
        public static string GetToken(string httpurl)
        {
            string accessToken = string.Empty;
            string cypher = string.Empty;
            StringBuilder sb = new StringBuilder(secretKey);
            sb.Append(trackingId).Append(method).Append(timestamp).Append(version);
            Byte[] buffer = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
            string md5 = string.Empty;

            MD5 MyMD5 = MD5.Create();
            Byte[] outStr = MyMD5.ComputeHash(buffer);
            md5 = Convert.ToBase64String(outStr); //经过base64加密后的字符串


            string cypherUri = "/authorize/getToken";

            string data = cypherUri + "\n" + "post" + "\n" + md5; //待签名的密文
            cypher = Encryption.HmacSHA256(secretKey, data);//签名的密文

            string postPara = "";
            postPara = "{\"clientId\":\"YOUR_CLIENT_ID\",\"clientSecret\":\"YOUR_CLIENT_SECRET\",\"trackingId\":\"" + trackingId + "\",\"signature\":\"" + cypher + "\",\"timestamp\":\"" + timestamp.ToString() + "\",\"version\":\"" + version + "\"}";

            String retStr = "";

            retStr = HttpPostForm(httpurl, postPara);
            Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(retStr));
            JObject jsonAll = (JObject)Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
            string code = jsonAll["code"].ToString();
            if (code == "200")
            {
                JToken jsonDATA = jsonAll["data"];
                accessToken = jsonDATA["accessToken"].ToString();
                return accessToken;
            }
            else
            {
                return "";
            }


        }
    }
}
