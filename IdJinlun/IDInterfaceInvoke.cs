/*
 * Reads an identity card through the IJinlun interface and turns its fixed-layout byte message
 * into a Hashtable of named fields. ReadCardId maps the port, opens communication, authenticates
 * and reads the base message, each step needing a result of 1. It then takes any photo.bmp left on
 * disk and fills the table through the private decoders. Each decoder copies one fixed byte range
 * and decodes it as GB2312, so their offsets together describe the message layout. Each return
 * inside the try, and the catch, calls CloseComm first.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using log4net;
using IJinlun = IJinlun_new.IJinlun;
using System.IO;
using Comm;

namespace IdJinlun
{
    public class IDInterfaceInvoke
    {
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(IdJinlun.IDInterfaceInvoke));

        /// <summary>
        /// On success returns "Success" with ht filled; on any failed step or exception returns an
        /// empty string and sets ht to null, so callers must check the string before using ht.
        /// </summary>
        public string ReadCardId(string port,out Hashtable ht)
        {
            Idport idport = new Idport();
            // Runs before the try block, so an exception from the port mapping reaches the caller
            // instead of the catch below.
            int port1 = idport.ModeByHardface(ShengTypes.Jinlun, port);
            try
            {
                ht = new Hashtable();
                // 192 bytes covers the last decoded range, GetEndDate's 183..191, so every decoder
                // stays inside this buffer.
                byte[] mesage = new byte[192];

                // Only a result of 1 continues; any other value falls through to CloseComm and an
                // empty result.
                int initResult = IJinlun.InitComm(port1);

                if (initResult == 1)
                {
                    int authResult = IJinlun.Authenticate();
                    if (authResult == 1)
                    {
                        int length = 0;
                        int readResult = IJinlun.ReadBaseMsg(mesage, ref length);
                        if (readResult == 1)
                        {
                            byte[] photo = null;
                            string picPath = string.Empty;
                            // Looks first under IDReader/IdJinlun, then directly in the base
                            // directory; if neither file exists Photo is stored as null.
                            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "IDReader//IdJinlun//photo.bmp"))
                            {
                                picPath = AppDomain.CurrentDomain.BaseDirectory + "IDReader//IdJinlun//photo.bmp";
                            }
                            else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "photo.bmp"))
                            {
                                picPath = AppDomain.CurrentDomain.BaseDirectory + "photo.bmp";
                            }
                            if (!string.IsNullOrEmpty(picPath))
                            {
                                log.Info("有图片：" + picPath);
                                photo = File.ReadAllBytes(picPath);
                                // Deleting the file after reading keeps the next card read from
                                // picking up this card's image.
                                File.Delete(picPath);
                            }
                            // Only the decoded text "男" gives 1; any other value, including an
                            // empty field, gives 0.
                            short gender = GetSex(mesage).Trim() == "男" ? (short)1 : (short)0;
                            // Bytes 44..52 such as "19900512" become "1990-05-12" in ConvertDate
                            // mode 1, then "1990-05-12 00:00:00" is parsed; a parse exception is
                            // handled by the catch.
                            DateTime birthday = Convert.ToDateTime(ConvertDate(GetPeopleBirthday(mesage), 1) + " 00:00:00");
                            ht.Add("Name", GetName(mesage).Trim());
                            ht.Add("Sex", gender);
                            ht.Add("CertNo", GetPeopleIDCode(mesage).Trim());
                            ht.Add("Birthday", birthday);
                            ht.Add("Address", GetPeopleAddress(mesage).Trim());
                            ht.Add("Photo", photo);
                            // The decoded nation has "族" appended and is matched against the
                            // InitNation list; First throws when nothing matches, which the catch
                            // turns into an empty result.
                            ht.Add("Nation", Nations.InitNation().Where(x => x.Nation == GetPeopleNation(mesage).Trim() + "族").First().NationId);
                            IJinlun.CloseComm();
                            return "Success";
                        }
                        IJinlun.CloseComm();
                        ht = null;
                        return string.Empty;
                    }
                    IJinlun.CloseComm();
                    ht = null;
                    return string.Empty;
                }
                IJinlun.CloseComm();
                ht = null;
                return string.Empty;  

            }
            catch (Exception)
            {
                // Any exception from decoding, file access, date parsing or lookup drops the
                // partly filled table and reports failure the same way as a failed device step.
                IJinlun.CloseComm();
                ht = null;
                return string.Empty;
            }
        }

        /// <summary>
        /// Mode 1 turns "yyyyMMdd" into "yyyy-MM-dd" and mode 2 into "yyyy.MM.dd", e.g. "20200101"
        /// gives "2020.01.01"; mode 2 also passes "长期" through unchanged. Characters after the
        /// eighth are ignored, and inputs shorter than 8 or any other mode give "".
        /// </summary>
        private string ConvertDate(string str, int mode)
        {
            if (1 == mode)
            {
                if (str.Length >= 8)
                {
                    string year = str.Substring(0, 4);
                    string mon = str.Substring(4, 2);
                    string day = str.Substring(6, 2);
                    return string.Format("{0}-{1}-{2}", year, mon, day);
                }
            }
            else if (2 == mode)
            {
                if (str.Equals("长期"))
                {
                    return "长期";
                }
                if (str.Length >= 8)
                {
                    string year = str.Substring(0, 4);
                    string mon = str.Substring(4, 2);
                    string day = str.Substring(6, 2);
                    return string.Format("{0}.{1}.{2}", year, mon, day);
                }
            }
            return "";
        }

        /// <summary>
        /// Decodes bytes 0..30; unlike the other decoders it trims '\0' from both ends, not just
        /// the end.
        /// </summary>
        private static string GetName(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[31];
            for (int i = 0; i < 31; i++)
            {
                array[i] = mesge[i];
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            // GetCharCount sizes the char array exactly, so GetChars fills it with no leftover
            // slots.
            char[] chars = new char[encoding.GetCharCount(array, 0, 31)];
            encoding.GetChars(array, 0, 31, chars, 0);
            return new string(chars).Trim('\0');
        }

        /// <summary>
        /// Decodes the 3 bytes at offsets 31..33, directly after the name field.
        /// </summary>
        private static string GetSex(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[3];
            int num = 0;
            for (int i = 0 + 31; i < 3 + 31; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 3)];
            encoding.GetChars(array, 0, 3, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetPeopleNation(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[10];
            int num = 0;
            // The bounds 3 + 31 and 10 + 34 evaluate to 34 and 44, so this copies the 10 bytes
            // 34..43.
            for (int i = 3 + 31; i < 10 + 34; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 10)];
            encoding.GetChars(array, 0, 10, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetPeopleBirthday(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[9];
            int num = 0;
            // Copies the 9 bytes 44..52; the birthday is expected as eight digits, which
            // ConvertDate later splits into year, month and day.
            for (int i = 0 + 44; i < 9 + 44; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 9)];
            encoding.GetChars(array, 0, 9, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetPeopleAddress(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[71];
            int num = 0;
            // Copies the 71 bytes 53..123, the widest field in the message.
            for (int i = 0 + 53; i < 71 + 53; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 71)];
            encoding.GetChars(array, 0, 71, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetPeopleIDCode(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[19];
            int num = 0;
            // Copies the 19 bytes 124..142 that follow the address.
            for (int i = 0 + 124; i < 19 + 124; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 19)];
            encoding.GetChars(array, 0, 19, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetDepartment(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[31];
            int num = 0;
            // Copies the 31 bytes 143..173, starting right after the ID code range.
            for (int i = 0 + 143; i < 31 + 143; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 31)];
            encoding.GetChars(array, 0, 31, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetStartDate(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[9];
            int num = 0;
            // Copies the 9 bytes 174..182; ConvertDate mode 2 is the formatter that handles dates
            // and the "长期" value.
            for (int i = 0 + 174; i < 9 + 174; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 9)];
            encoding.GetChars(array, 0, 9, chars, 0);
            return new string(chars).TrimEnd('\0');
        }

        private static string GetEndDate(byte[] mesge)
        {
            byte[] array = null;
            array = new byte[9];
            int num = 0;
            // Copies the 9 bytes 183..191, which end exactly at the last index of the 192-byte
            // buffer; a shorter buffer would throw IndexOutOfRangeException here.
            for (int i = 0 + 183; i < 9 + 183; i++)
            {
                array[num] = mesge[i];
                num++;
            }
            Encoding encoding = Encoding.GetEncoding("gb2312");
            char[] chars = new char[encoding.GetCharCount(array, 0, 9)];
            encoding.GetChars(array, 0, 9, chars, 0);
            return new string(chars).TrimEnd('\0');
        }
    }
}
