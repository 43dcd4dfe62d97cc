/*
 * Reads an ID card through a device library by sending single-byte commands to
 * Comm.IdCalviNiaFinger.UCommand1 in a fixed order: initialise, read basic info, read photo, then
 * close on every exit path. Once all three steps succeed, the text fields are read line by line
 * from wx.txt and the photo from zp.bmp in the application base directory. Both are packed into a
 * Hashtable returned through the out parameter. GetErr maps numeric error codes to messages,
 * ConvertDate reformats eight-digit date strings, and the static Get* helpers decode fixed-length
 * GB2312 byte fields with trailing NULs removed.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.IO;
using Comm;

namespace IdCalviNiaFinger
{
    /// <summary>
    /// Holds no fields, so each call works only on its locals and the files it reads.
    /// </summary>
    public class IDInterfaceInvoke
    {
        /// <summary>
        /// 读身份证
        /// </summary>
        public string ReadCardId(string port,out Hashtable ht)
        {
            //结束请求指令
            byte CloseFlag = 0x42;
            byte initCommand = 0x41;
            int retCode = 0;
            int outLength = 8811;
            int outLengthPic = 9986;

            byte infoCommand = 0x43; //读取基本信息指令
            byte photoCommand = 0x44; //读取照片指令

            // Scratch ref arguments shared by the info, photo and close calls; their values after
            // each call are not read here.
            int nMsgType = 0;
            int nBmpType = 0;
            int nLen = 0;
            try
            {
                Hashtable table = new Hashtable();
                retCode =Comm.IdCalviNiaFinger.UCommand1(ref initCommand, ref retCode, ref outLength, ref outLengthPic);
                // Either of these two return codes counts as success at each of the three steps;
                // any other code sends the close command and throws with the code in the message.
                if(retCode==62172 || retCode==62171)//初始化成功
                {
                    retCode = Comm.IdCalviNiaFinger.UCommand1(ref infoCommand, ref nLen, ref nMsgType, ref nBmpType);
                    if(retCode==62172 || retCode==62171)
                    {

                        // The photo command is sent only after the basic-info step has succeeded.
                        retCode = Comm.IdCalviNiaFinger.UCommand1(ref photoCommand, ref nLen, ref nBmpType, ref outLengthPic);
                        if(retCode==62172 || retCode==62171)
                        {
                            using StreamReader wx = new StreamReader(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "wx.txt", System.Text.Encoding.Default);

                            Byte[] photo = null;
                            string pathPhoto = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "zp.bmp";
                            // If zp.bmp is absent, the Photo entry is null rather than missing.
                            // Deleting the file after reading it keeps a later call from returning
                            // this photo.
                            if (File.Exists(pathPhoto))
                            {
                                photo = File.ReadAllBytes(pathPhoto);
                                File.Delete(pathPhoto);

                            }
                            // wx.txt is read line by line in a fixed order: name, sex, nation,
                            // birth date, address, card number. Reordering these reads shifts
                            // every field.
                            table.Add("Name", wx.ReadLine());
                            short sex =0;
                            // Only the exact line 男 gives 1; any other text, including null at end
                            // of file, gives 0.
                            if (wx.ReadLine() == "男") sex = 1; else sex = 0;
                            table.Add("Sex", sex);

                            string nation = wx.ReadLine();
                            // The line is trimmed and suffixed with 族 to match the list, e.g. 汉
                            // becomes 汉族. First throws if no entry matches, and the catch below
                            // turns that into an exception.
                            table.Add("Nation", Nations.InitNation().Where(x => x.Nation == nation.Trim() + "族").First().NationId);
                            // Mode 1 turns 19900115 into 1990-01-15, which is then parsed with a
                            // midnight time into a DateTime.
                            string birthday = ConvertDate(wx.ReadLine(),1);
                            DateTime date = Convert.ToDateTime(birthday + " 00:00:00");
                            // Address is the fifth line, read before Birthday is added; only the
                            // ReadLine order matters, not the order of the Add calls.
                            table.Add("Address", wx.ReadLine());
                            table.Add("Birthday", date);
                            
                            table.Add("CertNo", wx.ReadLine());
                            table.Add("Photo", photo);
                            
                            ht = table;
                            // Sends the close command only after the table is complete and
                            // assigned.
                            Comm.IdCalviNiaFinger.UCommand1(ref CloseFlag, ref nLen, ref nMsgType, ref nBmpType);
                            return "Success";
                        }
                        else
                        {
                            Comm.IdCalviNiaFinger.UCommand1(ref CloseFlag, ref nLen, ref nMsgType, ref nBmpType);
                            throw new Exception("读身份证基本信息失败:" + retCode);
                        }
                    }
                    else
                    {
                        Comm.IdCalviNiaFinger.UCommand1(ref CloseFlag, ref nLen, ref nMsgType, ref nBmpType);
                        throw new Exception("身份证验证失败:" + retCode);
                    }
                }
                else
                {
                    Comm.IdCalviNiaFinger.UCommand1(ref CloseFlag, ref nLen, ref nMsgType, ref nBmpType);
                    throw new Exception("身份证初始化失败:" + retCode);
                }
             
            }
            catch (Exception ex)
            {
                // Runs for any exception in the try block, including those thrown by the failure
                // branches above, so the close command is sent in those cases too.
                Comm.IdCalviNiaFinger.UCommand1(ref CloseFlag, ref nLen, ref nMsgType, ref nBmpType);
                // Callers receive a plain Exception carrying only the message text.
                throw new Exception(ex.Message);
             }
        }
        /// <summary>
        /// Returns the message for a listed code, e.g. -6 gives 设备连接错误, and an empty string for any
        /// other code.
        /// </summary>
        public string GetErr(int errcode)
        {
            string errmsg = string.Empty;
            switch (errcode)
            {
                case -1: errmsg = "相片解码错误"; break;
                case -2: errmsg = "Wlt文件后缀错误"; break;
                case -3: errmsg = "Wlt文件打开错误"; break;
                case -4: errmsg = "Wlt文件格式错误"; break;
                case -5: errmsg = "软件未授权"; break;
                case -6: errmsg = "设备连接错误"; break;
                case -7: errmsg = "设备不正确（非法设备）"; break;
                case -8: errmsg = "文件存储失败"; break;
                case -9: errmsg = "加载通讯函数错误"; break;
                case -10: errmsg = "端口操作失败"; break;
                case -11: errmsg = "解码失败"; break;
                case 2: errmsg = "接收数据超时"; break;
                default: break;
            }
            return errmsg;
        }
        /// <summary>
        /// Uses only the first eight characters as yyyyMMdd. Mode 1 gives 2030-01-15 and mode 2
        /// gives 2030.01.15, or passes 长期 through unchanged. Input shorter than eight characters,
        /// or any other mode, returns an empty string. A null str throws.
        /// </summary>
        private string ConvertDate(string str, int mode)
        {
            string year;
            string month;
            string day;

            if (1 == mode)
            {
                if (str.Length >= 8)
                {
                    year = str.Substring(0, 4);
                    month = str.Substring(4, 2);
                    day = str.Substring(6, 2);

                    return string.Format("{0}-{1}-{2}", year, month, day);
                }
            }
            else if (2 == mode)
            {
                if (str.Equals("长期"))
                {
                    return "长期";
                }
                else if (str.Length >= 8)
                {
                    year = str.Substring(0, 4);
                    month = str.Substring(4, 2);
                    day = str.Substring(6, 2);

                    return string.Format("{0}.{1}.{2}", year, month, day);
                }
            }

            return "";
        }
        /// <summary>
        /// Decodes the first two bytes as GB2312, enough for one double-byte character, and throws
        /// if mesge is shorter than two bytes.
        /// </summary>
        private static string GetSex(byte[] mesge)
        {
            byte[] str = null;
            str = new byte[2];
            int n = 0;
            for (int j = 0; j < 2; j++)
            {

                str[n] = mesge[j];
                n++;
            }
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
            char[] ch = new char[encode.GetCharCount(str, 0, 2)];
            encode.GetChars(str, 0, 2, ch, 0);
            string text = new string(ch);

            return text.TrimEnd(new char[] { '\0' });
        }
        /// <summary>
        /// Copies 17 bytes but decodes only the first 16, so mesge must hold at least 17 bytes.
        /// </summary>
        private static string GetPeopleBirthday(byte[] mesge)
        {
            byte[] str = null;
            str = new byte[17];
            int n = 0;
            for (int j = 0; j < 17; j++)
            {

                str[n] = mesge[j];
                n++;
            }
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
            char[] ch = new char[encode.GetCharCount(str, 0, 16)];
            encode.GetChars(str, 0, 16, ch, 0);
            string text = new string(ch);

            return text.TrimEnd(new char[] { '\0' });
        }
        /// <summary>
        /// Decodes a 70-byte GB2312 field; TrimEnd strips NUL padding but leaves trailing spaces.
        /// </summary>
        private static string GetPeopleAddress(byte[] mesge)
        {
            byte[] str = null;
            str = new byte[70];
            int n = 0;
            for (int j = 0; j < 70; j++)
            {

                str[n] = mesge[j];
                n++;
            }
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
            char[] ch = new char[encode.GetCharCount(str, 0, 70)];
            encode.GetChars(str, 0, 70, ch, 0);
            string text = new string(ch);

            return text.TrimEnd(new char[] { '\0' });
        }
        /// <summary>
        /// Requires at least 36 bytes in mesge, yet only the first 19 are decoded before trailing
        /// NULs are trimmed.
        /// </summary>
        private static string GetPeopleIDCode(byte[] mesge)
        {
            byte[] str = null;
            str = new byte[36];
            int n = 0;
            for (int j = 0; j < 36; j++)
            {

                str[n] = mesge[j];
                n++;
            }
            System.Text.Encoding encode = System.Text.Encoding.GetEncoding("gb2312");
            char[] ch = new char[encode.GetCharCount(str, 0, 19)];
            encode.GetChars(str, 0, 19, ch, 0);
            string text = new string(ch);

            return text.TrimEnd(new char[] { '\0' });
        }
    }
}
