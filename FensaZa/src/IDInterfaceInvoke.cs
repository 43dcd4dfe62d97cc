/*
 * Reads a personal identity card through the IGuoTeng reader library and returns its fields in a
 * Hashtable. ReadCardId opens the port chosen by Idport for the Eb509 type, authenticates the card
 * and reads its content. It then pulls each text field through the private getters, and the photo
 * from ZP.bmp in the current directory. Every getter decodes a GB2312 byte buffer filled by the
 * library and takes no card argument, so it depends on a successful Read_Content having run before
 * CloseComm. Any failure is raised as an Exception carrying only a message, after the port is
 * closed.
 */
using System;
using System.Linq;
using System.Text;

using Comm;
using System.Collections;

namespace FensaZa
{
    public class IDInterfaceInvoke
    {
        /// <summary>
        /// 读二代证公共方法
        /// </summary>
        /// <param name="port">端口</param>
        /// <returns></returns>
        public string ReadCardId(string port, out Hashtable ht)
        {
            try
            {
                // The table is filled completely before it is assigned to ht, so the caller never
                // sees a partial table; when an exception is thrown, ht is left unassigned.
                Hashtable hashTable = new Hashtable();
                Idport idport = new Idport();
                // Each library call reports success as 1. Any other value takes the matching else
                // branch, which closes the port and throws its own message.
                int RetReadCardDataInit = IGuoTeng.InitComm(idport.ModeByHardface(Comm.ShengTypes.Eb509, port));

                if (RetReadCardDataInit.Equals(1))
                {
                    int RetAuthenticate = IGuoTeng.Authenticate();
                    if (RetAuthenticate.Equals(1))
                    {
                        byte[] byteInfo = null;
                        int RetReadCardData = IGuoTeng.Read_Content(1);
                        //获取照片bmp文件存储路径
                        string bPath = System.Environment.CurrentDirectory + "\\ZP.bmp";
                        // The photo is read only after a successful content read.
                        // File.ReadAllBytes throws if ZP.bmp is absent, which lands in the catch
                        // below; deleting the file afterwards leaves no photo behind in the
                        // working directory.
                        if (RetReadCardData.Equals(1))
                        {
                            if (!string.IsNullOrEmpty(bPath))
                            {
                                byteInfo = System.IO.File.ReadAllBytes(bPath);
                                System.IO.File.Delete(bPath);
                            }
                            //性别
                            short sex = GetSex() == "男" ? (short)1 : (short)0;
                            hashTable.Add("Name", GetName());
                            // Sex is stored as 1 only when the decoded text equals 男, and as 0 for
                            // any other value, including an empty string.
                            hashTable.Add("Sex", sex);
                            hashTable.Add("CertNo", GetPeopleIDCode());//身份证编号
                            System.DateTime dt;
                            System.Globalization.CultureInfo cult = new System.Globalization.CultureInfo("zh-CN", true);
                            // The boolean result is ignored. If the text is not exactly in
                            // yyyyMMdd form, dt stays DateTime.MinValue and that value is stored.
                            // For example, 19900102 becomes 2 January 1990.
                            System.DateTime.TryParseExact(GetPeopleBirthday(), "yyyyMMdd", cult, System.Globalization.DateTimeStyles.None, out dt);
                            hashTable.Add("Birthday", dt);
                            hashTable.Add("Address", GetPeopleAddress());
                            hashTable.Add("Photo", byteInfo);
                            // The trimmed nation text gets 族 appended and is matched against
                            // Nations.InitNation(). First throws when no entry matches, so an
                            // unknown nation fails the whole read even though the other fields are
                            // already in the table.
                            hashTable.Add("Nation", Nations.InitNation().Where(x => x.Nation == GetPeopleNation().Trim() + "族").First().NationId);
                            ht = hashTable;

                            // The port is closed only after every getter has run, because the
                            // getters read what the library holds from Read_Content.
                            IGuoTeng.CloseComm();

                            return "Success";
                        }
                        else
                        {
                            IGuoTeng.CloseComm();
                            throw new Exception("读卡失败");
                        }
                    }
                    else
                    {
                        IGuoTeng.CloseComm();
                        throw new Exception("未放卡或卡片放置不正确");
                    }
                }
                else
                {
                    IGuoTeng.CloseComm();
                    throw new Exception("读卡初始化数据失败");
                }
            }
            catch (Exception ex)
            {
                // The failure paths above have already closed the port, so CloseComm runs a second
                // time here. The new Exception keeps only the message and drops the original type
                // and stack trace.
                IGuoTeng.CloseComm();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 获取端口号
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public int ModeByHardface(string port)
        {
            // Gives the same port mode that ReadCardId passes to InitComm, always using the Eb509
            // type.
            return new Idport().ModeByHardface(ShengTypes.Eb509, port);
        }

        private static string GetName()
        {
            // The library fills at most 100 bytes and returns the count it used. Only that many
            // bytes are decoded as GB2312, so trailing buffer bytes are ignored. Each other getter
            // in this class repeats this pattern with its own library call.
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetPeopleName(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            // Sizing the char array with GetCharCount first gives exactly the decoded character
            // count; for example, four GB2312 bytes holding two Chinese characters give a
            // two-element array.
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetSex()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetPeopleSex(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetPeopleNation()
        {
            byte[] bytes = new byte[100];
            // The caller trims this text before appending 族 for the nation lookup.
            int length = IGuoTeng.GetPeopleNation(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetPeopleBirthday()
        {
            // Returns the raw text that ReadCardId parses as yyyyMMdd.
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetPeopleBirthday(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetPeopleAddress()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetPeopleAddress(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetPeopleIDCode()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetPeopleIDCode(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetDepartment()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetDepartment(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetStartDate()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetStartDate(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }

        private static string GetEndDate()
        {
            byte[] bytes = new byte[100];
            int length = IGuoTeng.GetEndDate(bytes, 100);
            Encoding aEncoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[aEncoding.GetCharCount(bytes, 0, length)];
            aEncoding.GetChars(bytes, 0, length, chars, 0);
            return new string(chars);
        }
    }
}
