/*
 * Reads an identity card through the native sdtapi.dll reader interface and returns the result as
 * a hand-built JSON string. ReadCardId drives the device in a fixed order: InitComm, then
 * Authenticate, then ReadBaseInfos. It calls CloseComm on every exit that follows authentication.
 * On a successful read it turns a photo bitmap found on disk into a maximum-quality JPEG through
 * SaveJPG100 and GetEncoder, then into base64 through ConvertImageToBase64. A Setting.ini value
 * decides whether that text goes into the reply, and progress and card fields are logged through
 * WriteLog.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Comm;

namespace IJinlun_new
{
    /// <summary>
    /// The static Result field is shared by all instances and starts at -1. ReadCardId sets it to 0
    /// only after a successful read, and nothing shown sets it back.
    /// </summary>
    public class IDInterfaceInvoke
    {
        //接口初始化
        [DllImport("sdtapi.dll")]
        private static extern int InitComm(int iPort);

        //关闭读卡机端口
        [DllImport("sdtapi.dll")]
        private static extern int CloseComm();

        //读卡器卡认证
        [DllImport("sdtapi.dll")]
        private static extern int Authenticate();

        //读卡器读卡
        [DllImport("sdtapi.dll")]
        private static extern int ReadBaseInfos(StringBuilder Name,
                                                StringBuilder Gender,
                                                StringBuilder Folk,
                                                StringBuilder BirthDay,
                                                StringBuilder Code,
                                                StringBuilder Address,
                                                StringBuilder Agency,
                                                StringBuilder ExpireStart,
                                                StringBuilder ExpireEnd);

        //读卡器蜂鸣及指示灯
        [DllImport("sdtapi.dll")]
        private static extern int Routon_BeepLED(bool BeepON,
                                                 bool LEDON,
                                                 int duration);

        //读卡器重复读卡标记
        [DllImport("sdtapi.dll")]
        private static extern int Routon_RepeatRead(bool isRepeat);

        //读卡器结果
        public static int Result = -1;

        /// <summary>
        /// 读取精伦身份证
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public string ReadCardId(string port)
        {
            WriteLog.WriteLogMsg("开始读精伦身份证");
            String ids = string.Empty;
            // Each capacity sets the size of the character buffer handed to ReadBaseInfos for that
            // field, so changing one changes how much the native call may write there.
            StringBuilder name = new StringBuilder(31);             //-名称
            StringBuilder gender = new StringBuilder(3);            //-性别
            StringBuilder folk = new StringBuilder(10);             //-民族
            StringBuilder birthDay = new StringBuilder(9);          //-生日
            StringBuilder code = new StringBuilder(19);             //-身份证号
            StringBuilder address = new StringBuilder(71);          //-地址
            StringBuilder agency = new StringBuilder(31);           //发证单位
            StringBuilder expireStart = new StringBuilder(9);       //有效开始日期
            StringBuilder expireEnd = new StringBuilder(9);         //有效截止日期

            string jpgBuffer = string.Empty;
            string convertstr = string.Empty;//图片base64

            string settingIniPath = AppDomain.CurrentDomain.BaseDirectory + "Setting.ini";
            IniFile myini = new IniFile(settingIniPath);
            // The photo text goes into the reply only when IDCardJpgBuf under [Setting] reads
            // exactly "1"; any other value leaves JPGBuffer empty, though the photo is still
            // converted.
            jpgBuffer = myini.IniReadValue("Setting", "IDCardJpgBuf");

            int funcRes = InitComm(1001);
            WriteLog.WriteLogMsg("初始化端口结果：" + funcRes);

            // A failed InitComm is only logged, so the method still calls Authenticate, and the
            // failure then surfaces as an authentication error.
            if (funcRes != 1)
            {
                WriteLog.WriteLogMsg("阅读机具未连接:打开端口" + funcRes);
            }
            //函数：卡认证
            int res = Authenticate();
            WriteLog.WriteLogMsg("卡认证结果：" + res);
            // Authentication failure closes the port and returns a code "-1" JSON asking for the
            // card to be placed again; the read step is never attempted.
            if (res != 1)
            {
                CloseComm();
                Console.WriteLine("卡认证失败");
                WriteLog.WriteLogMsg("阅读机具未连接:卡认证" + res);
                ids = "{\"code\":\"-1\",\"msg\":\"卡认证失败，请重新放卡\",\"data\":\"卡认证失败，请重新放卡\"}";
                return ids;
            }
            else
            {
                //函数：卡读卡
                res = ReadBaseInfos(name, gender, folk, birthDay, code, address, agency, expireStart, expireEnd);
                WriteLog.WriteLogMsg("读卡结果：" + res);
                if (res != 1)
                {
                    CloseComm();
                    WriteLog.WriteLogMsg("阅读机具未连接:读卡" + res);
                    ids = "{\"code\":\"-1\",\"msg\":\"阅读机具未连接:读卡失败，请重新放卡\",\"data\":\"阅读机具未连接:读卡失败，请重新放卡\"}";
                    return ids;
                }
                else
                {
                    string Cardno = code.ToString().Trim();
                    string Cname = name.ToString().Trim();
                    string Csex = gender.ToString().Trim();
                    string Cfolk = folk.ToString().Trim();
                    string Cbirthday = birthDay.ToString().Trim();
                    string Chome = address.ToString().Trim();
                    string Cpolice = agency.ToString().Trim();
                    string Cbeginend = expireStart.ToString().Trim();
                    string CbeginendEx = expireEnd.ToString().Trim();//证件有效期

                    try
                    {
                        // The photo path is built from the process's current directory, not from
                        // AppDomain BaseDirectory as the settings and log paths are, so the two
                        // differ if the working directory is changed.
                        String jpgPath = Directory.GetCurrentDirectory() + "\\IdJingLun\\photo.bmp";
                        if (File.Exists(jpgPath))
                        {
                            using Bitmap bitmap = new Bitmap(jpgPath);

                            // The bitmap is re-encoded as photo.jpg beside it. Both using
                            // declarations dispose at the end of this if block, which releases the
                            // lock Image.FromFile holds on photo.jpg before a later call
                            // overwrites it.
                            string newJpgPath = Directory.GetCurrentDirectory() + "\\IdJingLun\\photo.jpg";
                            SaveJPG100(bitmap, newJpgPath);
                            using Image photo = Image.FromFile(newJpgPath);
                            // Because photo was loaded from a JPEG, its RawFormat is JPEG, so the
                            // base64 text holds JPEG bytes.
                            convertstr = ConvertImageToBase64(photo);
                        }
                    }
                    catch
                    {
                        // Any exception while loading, converting or encoding the photo, including
                        // a missing JPEG codec, yields an empty photo string while the card data
                        // is still returned.
                        convertstr = "";
                    }
                    short Csexstr = Csex == "男" ? (short)1 : (short)0;

                    //打印
                    WriteLog.WriteLogMsg("获取身份证信息");
                    WriteLog.WriteLogMsg("获取身份证信息" + name?.ToString());
                    WriteLog.WriteLogMsg("获取身份证信息" + gender?.ToString());
                    WriteLog.WriteLogMsg("获取身份证信息" + folk?.ToString());
                    WriteLog.WriteLogMsg("获取身份证信息" + birthDay?.ToString());
                    WriteLog.WriteLogMsg("获取身份证信息" + code?.ToString());
                    WriteLog.WriteLogMsg("获取身份证信息" + address?.ToString());

                    // The reply is concatenated by hand: Name through Address come straight from
                    // the StringBuilders, while Police and BeginEnd use the trimmed copies.
                    ids = "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";
                    ids = ids + "\"Name\":\"" + name?.ToString() + "\"";
                    ids = ids + ",\"Sex\":\"" + gender?.ToString() + "\"";
                    ids = ids + ",\"Folk\":\"" + folk?.ToString() + "\"";
                    ids = ids + ",\"Born\":\"" + birthDay?.ToString() + "\"";
                    ids = ids + ",\"CardNo\":\"" + code?.ToString() + "\"";
                    ids = ids + ",\"Address\":\"" + address?.ToString() + "\"";
                    ids = ids + ",\"Police\":\"" + Cpolice + "\"";
                    // Start and end dates are joined with a hyphen, so a start S and an end E give
                    // "S-E".
                    ids = ids + ",\"BeginEnd\":\"" + Cbeginend + "-" + CbeginendEx + "\"";
                    if (jpgBuffer == "1")
                    {
                        ids = ids + ",\"JPGBuffer\":\"" + convertstr + "\"}}";
                    }
                    else
                    {
                        ids = ids + ",\"JPGBuffer\":\"\"}}";
                    }

                    //关闭通讯端口
                    Result = 0;
                    CloseComm();
                    return ids;
                }
            }
        }

        /// <summary>
        /// 转base64
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public string ConvertImageToBase64(Image file)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Saving in the image's RawFormat keeps its original encoding, so the base64 holds
                // the same format the image was read from.
                file.Save(ms, file.RawFormat);
                Byte[] arr = ms.ToArray();
                return Convert.ToBase64String(arr);
            }
        }

        /// <summary>
        /// base64转图片
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public Image ConvertBase64ToImage(string base64String)
        {
            // FromBase64String throws FormatException on text that is not valid base64.
            Byte[] arr = Convert.FromBase64String(base64String);
            // The stream stays open: the image reads from it for as long as it lives.
            MemoryStream ms = new MemoryStream(arr);
            // Writing arr into a stream already built over arr rewrites the same bytes and leaves
            // Position at the end. The reset to 0 is what lets FromStream read from the start.
            ms.Write(arr, 0, arr.Length);
            ms.Position = 0;
            //使用嵌入的颜色管理信息生成图像
            Image returnImg = Image.FromStream(ms, true);
            return returnImg;
        }

        /// <summary>
        /// 设定图片压缩质量
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="filename"></param>
        public void SaveJPG100(Bitmap bmp, string filename)
        {
            // A single encoder parameter sets JPEG quality to 100, the top of its 0 to 100 scale,
            // which gives the least compression loss at the largest file size.
            EncoderParameters encoderParams = new EncoderParameters(1);
            EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            encoderParams.Param[0] = encoderParam;

            // When GetEncoder finds no match it returns null and Save throws; in ReadCardId the
            // catch turns that into an empty photo.
            bmp.Save(filename, GetEncoder(ImageFormat.Jpeg), encoderParams);
        }
        public ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Returns the first codec from ImageCodecInfo.GetImageDecoders whose FormatID equals
            // the format's Guid, or null if none match.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

    }
}
