/*
 * Reads a second-generation ID card through the native cardapi3.dll functions and returns the
 * result as one string. ReadCardId opens the reader, has GetPersonMsgW fill the PERSONINFOW record
 * and take an image path, and converts dates with ConvertDate. It maps the nation name to a code
 * through Nations, encodes the photo with ConvertImageToBase64, deletes the photo file and closes
 * the reader. A native failure returns the driver's error text instead of JSON. The fields person,
 * birthday, validDate and sText belong to the instance and are overwritten on each read.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IdSydeDor
{
    public class IDInterfaceInvoke
    {
        /// <summary>
        /// Birth date in "yyyy-MM-dd" form from the latest read, e.g. "1990-01-02".
        /// </summary>
        private string birthday = "";
        /// <summary>
        /// Validity range in dotted form, e.g. "2015.01.01-2035.01.01", or "2015.01.01-长期" when the
        /// end is open.
        /// </summary>
        private string validDate = "";
        /// <summary>
        /// 打开reader
        /// </summary>
        /// <param name="lPort"></param>
        /// <param name="ulFlag"></param>
        /// <param name="ulBaudRate"></param>
        /// <returns></returns>
        [DllImport("cardapi3.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int OpenCardReader(int lPort, uint ulFlag, uint ulBaudRate);
        //读取二代证信息
        [DllImport("cardapi3.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPersonMsgW(ref PERSONINFOW pInfo, string pszImageFile);
        //关闭reader
        [DllImport("cardapi3.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseCardReader();
        //错误信息获取
        [DllImport("cardapi3.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetErrorTextW(StringBuilder pszBuffer, uint dwBufLen);

        // 要读取的二代证信息节点名称
        [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
        public struct PERSONINFOW
        {
            /// <summary>
            /// Field order and each SizeConst must match the record that GetPersonMsgW fills,
            /// because sequential layout places each field right after the previous one; one wrong
            /// size shifts every later field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string sex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string nation;
            /// <summary>
            /// Raw form is expected to start with yyyyMMdd, e.g. "19900102", which ConvertDate
            /// splits by position.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string birthday;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string cardId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string police;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string validStart;
            /// <summary>
            /// Either yyyyMMdd or the text "长期", which ConvertDate mode 2 passes through.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
            public string validEnd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string sexCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string nationCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 36)]
            public string appendMsg;
        }

        /// <summary>
        /// Passed by ref to the native call, so the marshaler copies the filled record back into
        /// this field on each read.
        /// </summary>
        PERSONINFOW person;
        string sText;
        byte[] img;
        /// <summary>
        /// The same constant is the StringBuilder capacity and the dwBufLen argument, so the native
        /// side is never told of more room than the buffer has.
        /// </summary>
        private const int maxErrorTextLen = 32;

        /// <summary>
        /// 调用读卡器
        /// </summary>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public string ReadCardId(string port)
        {
            WriteLog.WriteLogMsg("进入普天身份证阅读方法");
            string json = string.Empty;
            string imgBase64 = string.Empty;
            int code;

            Hashtable data = new Hashtable();
            //分配错误提示信息缓存空间
            StringBuilder sb = new StringBuilder(maxErrorTextLen);

            // Every native call here returns 0 on success, and the reader must be open before
            // GetPersonMsgW is called.
            code = OpenCardReader(1001, 2, 115200);
            try
            {
                if (0 == code)
                {
                    // Built by plain concatenation, so the file lands directly in the application
                    // base folder; it is read back and deleted below.
                    string pPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "image.bmp";

                    //获取身份证信息
                    code = GetPersonMsgW(ref person, pPath);
                    if (0 == code)
                    {
                        // Trace: "19900102" becomes "1990-01-02", then parses as midnight of that
                        // day. A value Convert.ToDateTime cannot parse throws, and the catch block
                        // closes the reader before rethrowing.
                        birthday = ConvertDate(person.birthday, 1);
                        DateTime birthDate = Convert.ToDateTime(birthday + " 00:00:00");

                        // Trace: start "20150101" and end "20350101" give "2015.01.01-2035.01.01".
                        validDate = ConvertDate(person.validStart, 2) + "-";
                        validDate += ConvertDate(person.validEnd, 2);
                        WriteLog.WriteLogMsg("身份证读的性别:" + person.sex);
                        // Gives 1 only when the text is exactly "男"; any other value, null
                        // included, gives 0.
                        short sex = person.sex == "男" ? (short)1 : (short)0;
                        // If name is null, json stays empty and the method returns "" after
                        // closing the reader.
                        if (person.name != null)
                        {
                            //图片显示
                            if (!String.IsNullOrWhiteSpace(pPath))
                            {
                                // The using block disposes the image before File.Delete, since an
                                // image loaded with FromFile keeps its file locked until disposed.
                                using (Image photo = System.Drawing.Image.FromFile(pPath))
                                {
                                    imgBase64 = ConvertImageToBase64(photo);
                                }
                                File.Delete(pPath);
                            }
                            // Values are pasted in as raw text. Only this path yields the
                            // code/msg/data shape; the error paths return plain error text.
                            json = "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";
                            json += "\"Name\":\"" + person.name + "\"";
                            json += ",\"Sex\":\"" + sex.ToString() + "\"";
                            // First throws when no table entry matches the nation text; a null
                            // nation is compared as "". The throw reaches the catch, which closes
                            // the reader.
                            json += ",\"Folk\":\"" + Nations.InitNation().Where(x => x.Nation == (person.nation ?? "")).First().NationId + "\"";
                            // Reformatted from the parsed date, so Born always has the form
                            // "yyyy-MM-dd 00:00:00".
                            json += ",\"Born\":\"" + birthDate.ToString("yyyy-MM-dd") + " 00:00:00\"";
                            json += ",\"CardNo\":\"" + person.cardId + "\"";
                            json += ",\"Address\":\"" + person.address + "\"";
                            json += ",\"Police\":\"" + person.police + "\"";
                            // Uses the raw fields, e.g. "20150101-20350101", not the dotted
                            // validDate.
                            json += ",\"BeginEnd\":\"" + person.validStart + "-" + person.validEnd + "\"";
                            json += ",\"JPGBuffer\":\"" + imgBase64 + "\"}}";

                        }
                    }
                    else
                    {
                        //读取错误信息
                        GetErrorTextW(sb, maxErrorTextLen);
                        json = sb.ToString();
                    }
                }
                else
                {
                    // The open failed, yet control still reaches CloseCardReader below.
                    GetErrorTextW(sb, maxErrorTextLen);
                    json = sb.ToString();
                }
            }
            catch
            {
                // The reader is closed on a failure too, so that the next read can open it.
                CloseCardReader();
                // A bare throw keeps the original stack trace.
                throw;
            }

            // A non-zero close result replaces json with the close error text, even after a
            // successful read.
            code = CloseCardReader();
            if (0 == code)
            {
                return json;
            }
            else
            {
                GetErrorTextW(sb, maxErrorTextLen);
                sText = sb.ToString();
                return sText;
            }
        }
        //日期有效格式转换
        /// <summary>
        /// 日期转换
        /// </summary>
        /// <param name="str"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        string ConvertDate(string str, int mode)
        {
            // Mode 1 gives "yyyy-MM-dd", mode 2 gives "yyyy.MM.dd" or "长期"; any other mode, or a
            // string shorter than 8, gives "". Only the first 8 characters are used, and a null
            // string throws.
            if (1 == mode)
            {
                if (str.Length >= 8)
                {
                    String Year = str.Substring(0, 4);
                    String Month = str.Substring(4, 2);
                    String Day = str.Substring(6, 2);
                    return String.Format("{0}-{1}-{2}", Year, Month, Day);
                }
            }

            else if (2 == mode)
            {
                // Checked before the length test because "长期" has only 2 characters and would
                // otherwise return "".
                if (str.Equals("长期"))
                {
                    return "长期";
                }
                else if (str.Length >= 8)
                {
                    String Year = str.Substring(0, 4);
                    String Month = str.Substring(4, 2);
                    String Day = str.Substring(6, 2);
                    return String.Format("{0}.{1}.{2}", Year, Month, Day);
                }
            }
            return "";
        }
        /// <summary>
        /// Saves in the image's own RawFormat, so a bitmap loaded from a file is encoded as bitmap
        /// bytes with no conversion.
        /// </summary>
        public string ConvertImageToBase64(Image file)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                file.Save(ms, file.RawFormat);

                Byte[] imageBytes = ms.ToArray();

                return Convert.ToBase64String(imageBytes);
            }
        }

        public Image ConvertBase64ToImage(string base64String)
        {
            byte[] imageBytes = Convert.FromBase64String(base64String);

            // The stream stays open: the image reads from it for as long as it lives.
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            ms.Write(imageBytes, 0, imageBytes.Length);
            // The Write leaves Position at the end, and FromStream reads from the current
            // position, so it must return to 0.
            ms.Position = 0;
            // true turns on the color management data embedded in the image.
            Image image = Image.FromStream(ms, true);
            return image;
        }
    }
}
