/*
 * Response envelope serialized by Newtonsoft as errcode, errmsg and data. Because data is an
 * object, a string already holding JSON is written as an escaped string value, not as a nested
 * object.
 */
using Newtonsoft.Json;

namespace PmsPlus
{
    public class ResponseInfo
    {
        public ResponseInfo()
        {
        }

        public ResponseInfo(string errcode, string errmsg, string data)
        {
            this.errcode = errcode;
            this.errmsg = errmsg;
            this.data = data;
        }

        public string errcode { get; set; }

        public string errmsg { get; set; }

        public object data { get; set; }

        public string toJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Overwrites all three fields and returns this for chaining; omitting data resets it to an
        /// empty string.
        /// </summary>
        public ResponseInfo SetProperty(string errcode, string errmsg, string data = "")
        {
            this.errcode = errcode;
            this.errmsg = errmsg;
            this.data = data;
            return this;
        }
    }
}
