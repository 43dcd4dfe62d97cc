/*
 * Reads a card through the native sdtapi.dll reader and returns the result as a JSON string.
 * ReadCardId takes the port from Setting.ini and then calls find, select and read in that order,
 * running each step only when the one before returned its expected value. A two-byte marker picks
 * one of three layouts. The text block is cut at that layout's fixed byte offsets into UTF-16LE
 * fields, and these go into a JSON object with the same keys for every layout. Failures and
 * exceptions come back as JSON with a non-zero code. The private helpers cut and decode a block at
 * another set of offsets, and two static helpers reformat dates and re-encode strings.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;  
using Comm;
using IHuaShi = Comm.IGuoTeng;
namespace IdWelnoBex
{
	#region dumpcard
	/// <summary>
	/// Holds only static P/Invoke declarations; ReadCardId passes the same port to all three and 1
	/// as the last argument each time.
	/// </summary>
	public class IdWelnoBex
	{
		/// <summary>
		/// The native side writes into pucManaInfo; the caller supplies an 8-byte array.
		/// </summary>
		[DllImport("sdtapi.dll")]  
		public static extern int SDT_StartFindIDCard(int iPort, byte[] pucManaInfo, int iIfOpen);  

		 [DllImport("sdtapi.dll")]  
		public static extern int SDT_SelectIDCard(int iPort,byte[] pucManaMsg, int iIfOpen);  

		 /// <summary>
		 /// Text and photo data arrive as raw byte arrays. The two lengths are passed by ref so the
		 /// native side can write back into them.
		 /// </summary>
		 [DllImport("sdtapi.dll", CharSet = CharSet.Unicode)]  
		public static extern int SDT_ReadBaseMsg(int iPort, byte[] pucCHMsg,ref uint puiCHMsgLen, byte[] pucPHMsg, ref  uint puiPHMsgLen, int iIfOpen);  

	}
	public class IDInterfaceInvoke
	{
		/// <summary>
		/// Every path, including the catch, returns a JSON string with code, msg and data, so the
		/// caller never gets an exception from here.
		/// </summary>
		public string ReadCardId(string port)
		{
			string sResult = string.Empty;
			try
            {
				string IdInfo = "";
				int port1 = 0;

				// Sized 257 bytes; every slice taken below ends at or before byte 250.
				byte[] Text = new byte[257];
				uint Textlen = 0;
				byte[] Photo = new byte[1025];
				uint Photolen = 0;

				byte[] DataPackageType = new byte[2];
				int ret = 0;
				// Setting.ini is resolved against the application base directory, not the current
				// working directory.
				IniFile IniSys = new IniFile(System.AppDomain.CurrentDomain.BaseDirectory + "Setting.ini");
				IniSys.IniReadValue("Setting", "IDCardJpgBuf");
				// The port comes from the port key in the Setting section, with 1001 passed as the
				// third argument.
				port1 = IniSys.ReadInt("Setting", "port", 1001);
				WriteLog.WriteLogMsg("恒远读取身份证：端口号:" + port1);
				byte[] bytInfo = new byte[8];
				// Each stage goes on only for one exact return value, 159 here and 144 for select
				// and read. Any other value is put into the JSON code field, so the caller sees
				// the native result.
				ret = IdWelnoBex.SDT_StartFindIDCard(port1,bytInfo, 1);
				WriteLog.WriteLogMsg("找卡结果：" + ret);
				if (ret == 159)
				{
					bytInfo.Initialize();
					ret =  IdWelnoBex.SDT_SelectIDCard(port1,bytInfo, 1);
					WriteLog.WriteLogMsg("选卡结果："+ ret);
					if (ret == 144)
					{
						ret = IdWelnoBex.SDT_ReadBaseMsg(port1,Text,  ref Textlen, Photo,ref Photolen, 1);
						WriteLog.WriteLogMsg("读卡结果：" + ret);
						if (ret == 144)
						{
							// Bytes 248 and 249 hold the type marker. 49 00 and 4A 00 pick the
							// first two layouts; any other pair falls through to the mainland ID
							// layout.
							Array.Copy(Text,248, DataPackageType, 0, 2);

							if (DataPackageType[0] == 0x49 && DataPackageType[1] == 0x00)
							{

								#region  永久居住证
								//证件类型标识是 49 00，表示是内地永久居住证，则前 248 个字节的数据格式和身份证的格式相同，最后 2 永久居住证
								//字节数据格式如下：
								//位置 长度 域含义 
//								0 120 英文姓名，采用 Unicode UTF-16LE 编码。姓名中如有分隔符，则分隔符统一使用一个 //英文半角的空格 
//								120 2 性别 ：采用 GA24.1–2004：07.1（信息交换用汉字编码字符集–基本集-辅助集（第 1 部分）GB18030-2000）  
//								152 6 国籍或所在地区代码： GAT 624.4 
//								158 30 中文姓名，Unicode（UCS-2）小端序字符串，中间以 0x0020 分隔，后续字节使用 0x0000 填充  
//								188 16 证件签发日期： BCD 码 YYYYMMDD  
//								204 16 证件终止日期： BCD 码 YYYYMMDD 
//								220 16 出生日期： BCD 码 YYYYMMDD 

//								236 4 证件版本号 
//								240 8 受理机关代码： GA380-2002
								byte[] nameEN = new byte[120];
								byte[] sex = new byte[2];
								byte[] code = new byte[30];
								byte[] nation = new byte[6];
								byte[] nameCN = new byte[30];
								byte[] validfrom = new byte[16];
								byte[] validuntil = new byte[16];
								byte[] birthday = new byte[16];
								byte[] number = new byte[4];
								byte[] issued = new byte[8];
								// The residence number is taken from bytes 122–151, between sex
								// and nationality code.
								Array.Copy(Text, 0, nameEN, 0, 120);
								Array.Copy(Text, 120, sex, 0, 2);
								Array.Copy(Text, 122,  code, 0, 30);
								Array.Copy(Text, 152, nation, 0, 6);
								Array.Copy(Text, 158,  nameCN, 0, 30);
								Array.Copy(Text, 188, validfrom, 0, 16);
								Array.Copy(Text, 204, validuntil, 0, 16);
								Array.Copy(Text, 220, birthday, 0, 16);
								Array.Copy(Text, 236, number, 0, 4);
								Array.Copy(Text, 240, issued, 0, 8);
								// Every field is decoded as UTF-16LE, two bytes per character, so
								// a 16-byte date gives 8 characters. Trim removes whitespace but
								// not NUL padding.
								IdInfo = "读卡成功.\r\n\r\n";	//Unicode tF-16编码
								IdInfo = IdInfo + "英文姓名： " + System.Text.Encoding.Unicode.GetString(nameEN).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "性别： " + System.Text.Encoding.Unicode.GetString(sex).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "永久居留证号： " + System.Text.Encoding.Unicode.GetString(code).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "国籍或所在地区代码： " + System.Text.Encoding.Unicode.GetString(nation).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "中文姓名： " + System.Text.Encoding.Unicode.GetString(nameCN).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "证件签发日期： " + System.Text.Encoding.Unicode.GetString(validfrom).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "证件终止日期： " + System.Text.Encoding.Unicode.GetString(validuntil).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "出生日期： " + System.Text.Encoding.Unicode.GetString(birthday).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "证件版本号： " + System.Text.Encoding.Unicode.GetString(number).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "当此申请受理机关代码： " + System.Text.Encoding.Unicode.GetString(issued).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "证件类型标识： " + System.Text.Encoding.Unicode.GetString(DataPackageType).Trim() + "\r\n\r\n";
                                // Only the Chinese name strips trailing NUL characters before
                                // trimming, so its 0x0000 padding does not end up inside the JSON
                                // value.
                                string name1 = System.Text.Encoding.Unicode.GetString(nameCN).TrimEnd('\0').Trim();
                                string sex1 = System.Text.Encoding.Unicode.GetString(sex).Trim();
								string birth1 = System.Text.Encoding.Unicode.GetString(birthday).Trim();
								// This layout supplies no address, nationality group or issuing
								// office here, so Address, Folk and Police go out as empty
								// strings.
								string address1 = "";
								string code1 = System.Text.Encoding.Unicode.GetString(code).Trim();
								string folkName = "";
								string issued1 = "";
								string validfrom1 = System.Text.Encoding.Unicode.GetString(validfrom).Trim();
								string validuntil1 = System.Text.Encoding.Unicode.GetString(validuntil).Trim();
                                // The JSON is built by concatenation with the same keys in all
                                // three branches. BeginEnd joins the 8-character start and end
                                // dates with a hyphen, giving 17 characters.
                                sResult =  "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";
                                sResult += "\"Name\":\"" + name1 + "\"";
                                sResult += ",\"Sex\":\"" + sex1 + "\"";
                                sResult += ",\"Folk\":\"" + folkName + "\"";
                                sResult += ",\"Born\":\"" + birth1 + "\"";
                                sResult += ",\"CardNo\":\"" + code1 + "\"";
                                sResult += ",\"Address\":\"" + address1 + "\"";
                                sResult += ",\"Police\":\"" + issued1 + "\"";
                                sResult += ",\"BeginEnd\":\"" + validfrom1 + "-" + validuntil1 + "\"";
                                // JPGBuffer is emitted as an empty string in every branch.
                                sResult += ",\"JPGBuffer\":\"\"}}";
								#endregion 
							}
							else if (DataPackageType[0] == 0x4A && DataPackageType[1] == 0x00)
							{

								#region 港澳通行证
								//证件类型标识是 4A 00，则为港澳通行证，则前 248 个字节的数据格式和身份证的格式相同，
								//最后 20 港澳通行证数据格式如下：

								//位置 长度 域含义 
								//0 30 姓名 
								//30 2 性别 
								//32 4 民族（通行证没有民族信息，暂不使用）  
								//36 16 出生日期 
								//52 70 住址 
								//122 36 公民身份证号码 
								//158 30 签发机关 
								//188 16 有效期开始日期 
								//204 16 有效期限截止日期 
								//220 18 通行证号码 
								//238 4 签发次数 

								byte[] name = new byte[30];
								byte[] sex = new byte[2];
								byte[] birth = new byte[16];
								byte[] addr = new byte[70];
								byte[] code = new byte[36];
								byte[] issued = new byte[30];
								byte[] validfrom = new byte[16];
								byte[] validuntil = new byte[16];
								byte[] number = new byte[18];
								byte[] times = new byte[4];
								// Bytes 32–35, the nationality slot, are skipped, so birth starts
								// at 36.
								Array.Copy(Text, 0, name, 0, 30);
								Array.Copy(Text, 30, sex, 0, 2);
								Array.Copy(Text, 36, birth, 0, 16);
								Array.Copy(Text, 52, addr, 0, 70);
								Array.Copy(Text, 122, code, 0, 36);
								Array.Copy(Text, 158, issued, 0, 30);
								Array.Copy(Text, 188, validfrom, 0, 16);
								Array.Copy(Text, 204, validuntil, 0, 16);
								Array.Copy(Text, 220, number, 0, 18);
								// The pass number covers 220–237 and the issue count 238–241, both
								// before the type marker at 248.
								Array.Copy(Text, 238, times, 0, 4);
								IdInfo = "读卡成功.\r\n\r\n";	//Unicode tF-16编码
								IdInfo = IdInfo + "姓名： " + System.Text.Encoding.Unicode.GetString(name).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "性别： " + System.Text.Encoding.Unicode.GetString(sex).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "出生日期： " + System.Text.Encoding.Unicode.GetString(birth).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "居住地址： " + System.Text.Encoding.Unicode.GetString(addr).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "公民身份证号： " + System.Text.Encoding.Unicode.GetString(code).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "签发机关： " + System.Text.Encoding.Unicode.GetString(issued).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "有效起始日期： " + System.Text.Encoding.Unicode.GetString(validfrom).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "有效截止日期： " + System.Text.Encoding.Unicode.GetString(validuntil).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "通行证号码： " + System.Text.Encoding.Unicode.GetString(number).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "签发次数： " + System.Text.Encoding.Unicode.GetString(times).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "证件类型标识： " + System.Text.Encoding.Unicode.GetString(DataPackageType).Trim() + "\r\n\r\n";
								string name1 = System.Text.Encoding.Unicode.GetString(name).Trim();
								string sex1= System.Text.Encoding.Unicode.GetString(sex).Trim();
								string birth1 = System.Text.Encoding.Unicode.GetString(birth).Trim();
								string address1 = System.Text.Encoding.Unicode.GetString(addr).Trim();
								string code1 = System.Text.Encoding.Unicode.GetString(code).Trim();
								// Folk stays empty because this layout carries no nationality
								// value.
								string folkName = "";
								string issued1 = System.Text.Encoding.Unicode.GetString(issued).Trim();
                                string validfrom1 = System.Text.Encoding.Unicode.GetString(validfrom).Trim();
								string validuntil1 = System.Text.Encoding.Unicode.GetString(validuntil).Trim();
                                sResult =  "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";
                                sResult += "\"Name\":\"" + name1 + "\"";
                                sResult += ",\"Sex\":\"" + sex1 + "\"";
                                sResult += ",\"Folk\":\"" + folkName + "\"";
                                sResult += ",\"Born\":\"" + birth1 + "\"";
                                sResult += ",\"CardNo\":\"" + code1 + "\"";
                                sResult += ",\"Address\":\"" + address1 + "\"";
                                sResult += ",\"Police\":\"" + issued1 + "\"";
                                sResult += ",\"BeginEnd\":\"" + validfrom1 + "-" + validuntil1 + "\"";
                                sResult += ",\"JPGBuffer\":\"\"}}";
								#endregion
							}
							else
							{
								#region 大陆二代身份证
								WriteLog.WriteLogMsg("大陆居民身份证");
								byte[] name = new byte[30];
								byte[] sex = new byte[2];
								byte[] race = new byte[4];
								byte[] birth = new byte[16];
								byte[] addr = new byte[70];
								byte[] code = new byte[36];
								byte[] issued = new byte[30];
								byte[] validfrom = new byte[16];
								byte[] validuntil = new byte[16];
								Array.Copy(Text, 0, name, 0, 30);
								Array.Copy(Text, 30, sex, 0, 2);
								// race is 4 bytes, two UTF-16 digits, used as the key into
								// Nations.InitNation().
								Array.Copy(Text, 32, race, 0, 4);
								Array.Copy(Text, 36, birth, 0, 16);
								Array.Copy(Text, 52, addr, 0, 70);
								Array.Copy(Text, 122, code, 0, 36);
								Array.Copy(Text, 158, issued, 0, 30);
								Array.Copy(Text, 188, validfrom, 0, 16);
								Array.Copy(Text, 204, validuntil, 0, 16);
								IdInfo = "读卡成功.\r\n\r\n";
								IdInfo = IdInfo + "姓名： " + System.Text.Encoding.Unicode.GetString(name).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "性别： " + System.Text.Encoding.Unicode.GetString(sex).Trim() + "\r\n\r\n";
								// The two-digit code is parsed with Convert.ToInt32 and turned
								// back into a string, so "01" becomes "1" before it is compared
								// with NationId. A non-numeric code makes Convert throw and a code
								// with no match makes First throw; the catch turns either into
								// code -1.
								IdInfo = IdInfo + "民族： " + Nations.InitNation().Where(x => x.NationId == Convert.ToInt32(System.Text.Encoding.Unicode.GetString(race).Trim()).ToString()).First().Nation + "\r\n\r\n";
								IdInfo = IdInfo + "出生日期： " + System.Text.Encoding.Unicode.GetString(birth).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "居住地址： " + System.Text.Encoding.Unicode.GetString(addr).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "公民身份证号： " + System.Text.Encoding.Unicode.GetString(code).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "签发机关： " + System.Text.Encoding.Unicode.GetString(issued).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "有效起始日期： " + System.Text.Encoding.Unicode.GetString(validfrom).Trim() + "\r\n\r\n";
								IdInfo = IdInfo + "有效截止日期： " + System.Text.Encoding.Unicode.GetString(validuntil).Trim() + "\r\n\r\n";
								// The full readable summary, including name, ID number and
								// address, is written to the log.
								WriteLog.WriteLogMsg("大陆居民身份证数据：" + IdInfo);
								string name1 = System.Text.Encoding.Unicode.GetString(name).Trim();
								string sex1 = System.Text.Encoding.Unicode.GetString(sex).Trim();
								string birth1 = System.Text.Encoding.Unicode.GetString(birth).Trim();
								string address1 = System.Text.Encoding.Unicode.GetString(addr).Trim();
								string code1 = System.Text.Encoding.Unicode.GetString(code).Trim();
								// The same lookup runs again for the JSON value, with the same
								// parse and the same failure path.
								string folkName = Nations.InitNation().Where(x => x.NationId == Convert.ToInt32(System.Text.Encoding.Unicode.GetString(race).Trim()).ToString()).First().Nation;
								string issued1 = System.Text.Encoding.Unicode.GetString(issued).Trim();
								string validfrom1 = System.Text.Encoding.Unicode.GetString(validfrom).Trim();
								string validuntil1 = System.Text.Encoding.Unicode.GetString(validuntil).Trim();
                                sResult =  "{\"code\":\"0\",\"msg\":\"SUCCESS\",\"data\":{";
                                sResult += "\"Name\":\"" + name1 + "\"";
                                sResult += ",\"Sex\":\"" + sex1 + "\"";
                                sResult += ",\"Folk\":\"" + folkName + "\"";
                                sResult += ",\"Born\":\"" + birth1 + "\"";
                                sResult += ",\"CardNo\":\"" + code1 + "\"";
                                sResult += ",\"Address\":\"" + address1 + "\"";
                                sResult += ",\"Police\":\"" + issued1+ "\"";
                                sResult += ",\"BeginEnd\":\"" + validfrom1 + "-" + validuntil1 + "\"";
                                sResult += ",\"JPGBuffer\":\"\"}}";
								#endregion
							}
                            return sResult;
						}
						// Reached when the read call does not return 144; ret holds the read
						// result.
						sResult = "{\"code\":\"" + ret.ToString() + "\",\"msg\":\"读卡信息失败\",\"data\":{}}";
						return sResult;
					}
					// Reached when selection does not return 144; ret holds the select result.
					sResult = "{\"code\":\"" + ret.ToString() + "\",\"msg\":\"读卡信息失败\",\"data\":{}}";
					return sResult;
				}
				// Reached when finding does not return 159; ret holds the find result.
				sResult = "{\"code\":\"" + ret.ToString() + "\",\"msg\":\"找卡失败\",\"data\":{}}";
				return sResult;
				
			}
            catch (Exception e) {
				// Backslashes are doubled before quotes are escaped, so the backslashes added for
				// quotes are not doubled again. A null message becomes empty, and the text stays a
				// valid JSON string.
				string errMsg = (e.Message ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
				sResult = "{\"code\":\"-1\",\"msg\":\"读取身份证信息失败" + errMsg + "\",\"data\":{}}";
				return sResult;
			}
		}

		/// <summary>
		/// Takes the first 8 characters as yyyyMMdd and ignores the rest. Mode 1 gives 1234-56-78
		/// from "12345678", and mode 2 gives 1234.56.78. Mode 2 also passes "长期" through unchanged.
		/// Input shorter than 8 characters, or any other mode, returns an empty string.
		/// </summary>
		private string ConvertDate(string str, int mode)
		{
			if (1==mode) {
				if (str.Length >= 8)
				{
					string year = str.Substring(0, 4);
					string month = str.Substring(4, 2);
					string day = str.Substring(6, 2);
					return string.Format ("{0}-{1}-{2}",year,month,day);
				}
			}
			else if (2==mode) {
				if (str.Equals ("长期")) {
					return "长期";
				}
				if (str.Length >= 8)
				{
					string year = str.Substring(0, 4);
					string month = str.Substring(4, 2);
					string day = str.Substring(6, 2);
					return string.Format ("{0}.{1}.{2}",year,month,day);
				}
			}
			return "";
		}

		/// <summary>
		/// Each Get* helper copies a fixed window of mesge into a new buffer, decodes it as UTF-16
		/// and trims trailing NULs; new char[1] holds a single '\0'. The windows run one after
		/// another from byte 0 to byte 191. This one copies bytes 0–30 but decodes only 0–29, up to
		/// 15 characters.
		/// </summary>
		private static string GetName(byte[] mesge)
		{
			byte[] bName = null;
			bName = new byte[31];

			for (int i = 0; i < 31; i++)
			{
				bName[i] = mesge[i];
			}
			
			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bName, 0, 30)];
			src.GetChars(bName, 0, 30, chars, 0);
			return new string(chars).TrimEnd(new char[1]);

		}

		/// <summary>
		/// Copies the window at bytes 31–33 and decodes all three bytes.
		/// </summary>
		private static string GetSex(byte[] mesge)
		{
			byte[] bSex = null;
			bSex = new byte[3];

			int n = 0;
			for (int i = 31; i < 34; i++)
			{
				bSex[n] = mesge[i];
				n++;
			}
		
			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bSex, 0, 3)];
			src.GetChars(bSex, 0, 3, chars, 0);
			return new string(chars).TrimEnd(new char[1]);           
		}

		/// <summary>
		/// Copies bytes 34–43 and decodes all 10 bytes.
		/// </summary>
		private static string GetPeopleNation(byte[] mesge)
		{
			byte[] bNation = null;
			bNation = new byte[10];

			int n = 0;
			for (int i = 34; i < 44; i++)
			{
				bNation[n] = mesge[i];
				n++;
			}
			IHuaShi.GetPeopleSex(bNation, 100);
			 
			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bNation, 0, 10)];
			src.GetChars(bNation, 0, 10, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Copies bytes 44–52, 9 bytes, and decodes all of them.
		/// </summary>
		private static string GetPeopleBirthday(byte[] mesge)
		{
			byte[] bBirthday = null;
			bBirthday = new byte[9];

			int n = 0;
			for (int i = 44; i < 53; i++)
			{
				bBirthday[n] = mesge[i];
				n++;
			}

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bBirthday, 0, 9)];
			src.GetChars(bBirthday, 0, 9, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Copies bytes 53–123, 71 bytes, and decodes all of them.
		/// </summary>
		private static string GetPeopleAddress(byte[] mesge) 
		{
			byte[] bAddress = null;
			bAddress = new byte[71];

			int n = 0;
			for (int i = 53; i < 124; i++)
			{
				bAddress[n] = mesge[i];
				n++;
			}

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bAddress, 0, 71)];
			src.GetChars(bAddress, 0, 71, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Copies bytes 124–142, 19 bytes, and decodes all of them.
		/// </summary>
		private static string GetPeopleIDCode(byte[] mesge)
		{
			byte[] bIDCode = null;
			bIDCode = new byte[19];

			int n = 0;
			for (int i = 124; i < 143; i++)
			{
				bIDCode[n] = mesge[i];
				n++;
			}
			IHuaShi.GetPeopleSex(bIDCode, 100);

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bIDCode, 0, 19)];
			src.GetChars(bIDCode, 0, 19, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Copies bytes 143–173, 31 bytes, and decodes all of them.
		/// </summary>
		private static string GetDepartment(byte[] mesge) 
		{
			byte[] bDepartment = null;
			bDepartment = new byte[31];

			int n = 0;
			for (int i = 143; i < 174; i++)
			{
				bDepartment[n] = mesge[i];
				n++;
			}

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bDepartment, 0, 31)];
			src.GetChars(bDepartment, 0, 31, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}
		/// <summary>
		/// Copies bytes 174–182, 9 bytes, and decodes all of them.
		/// </summary>
		private static string GetStartDate(byte[] mesge) 
		{
			byte[] bStartDate = null;
			bStartDate = new byte[9];

			int n = 0;
			for (int i = 174; i < 183; i++)
			{
				bStartDate[n] = mesge[i];
				n++;
			}

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bStartDate, 0, 9)];
			src.GetChars(bStartDate, 0, 9, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Copies bytes 183–191, 9 bytes, and decodes all of them.
		/// </summary>
		private static string GetEndDate(byte[] mesge) 
		{
			byte[] bEndDate = null;
			bEndDate = new byte[9];

			int n = 0;
			for (int i = 183; i < 192; i++)
			{
				bEndDate[n] = mesge[i];
				n++;
			}

			System.Text.Encoding src = System.Text.Encoding.GetEncoding("utf-16");
			char[] chars = new char[src.GetCharCount(bEndDate, 0, 9)];
			src.GetChars(bEndDate, 0, 9, chars, 0);
			return new string(chars).TrimEnd(new char[1]);
		}

		/// <summary>
		/// Encodes srcStr with srcEncoding, converts those bytes to dstEncoding with
		/// Encoding.Convert, and decodes them with dstEncoding. Characters that dstEncoding cannot
		/// represent are replaced according to that encoding's fallback.
		/// </summary>
		public static string TransferEncoding(System.Text.Encoding srcEncoding, System.Text.Encoding dstEncoding, string srcStr)
		{
			byte[] srcBytes = srcEncoding.GetBytes(srcStr);
			byte[] dstBytes = System.Text.Encoding.Convert(srcEncoding, dstEncoding, srcBytes);
			return dstEncoding.GetString(dstBytes);
		}
	}
	#endregion
}
