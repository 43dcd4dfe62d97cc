/*
 * Reads an identity card through a native reader library and returns its fields in a Hashtable.
 * ReadCardId prepares an IDCardData structure in unmanaged memory, then opens the port, sets the
 * RF byte limit, finds, selects and reads the card in that order, stopping at the first non-zero
 * return code. The fields are trimmed, converted and stored under fixed keys. Any exception
 * becomes the returned message with ht set to null, and the port is closed and the SAM reset on
 * both paths.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using System.Collections;

namespace IdXingZhongxing
{
    /// <summary>
    /// 身份证读卡接口调用类
    /// </summary>
    public class IDInterfaceInvoke
    {
        #region 读取身份证
        /// <summary>
        /// 从读卡器读取身份证信息
        /// </summary>
        /// <param name="port">端口名</param>
        /// <param name="ht">读取到的身份证信息</param>
        /// <returns>成功返回 Success，否则返回错误信息</returns>
        public string ReadCardId(string port, out Hashtable ht)
        {
            Comm.Idport idport = new Comm.Idport();
            // The model number from the port name is passed to every later Syn_ call, including
            // the cleanup calls in the catch block.
            int iModel = idport.ModeByHardface(Comm.ShengTypes.m_port, port);

            int iLen = Marshal.SizeOf(typeof(Comm.IXinZhongXin.IDCardData));
            // Allocates unmanaged memory the size of IDCardData, zeroed, and lays out an initial
            // copy of the structure; every string field is first set to empty before being
            // marshalled back.
            IntPtr buffer = Marshal.AllocHGlobal(iLen);
            // Copying a new byte array zeroes the block, so PtrToStructure starts from known
            // bytes.
            Marshal.Copy(new byte[iLen], 0, buffer, iLen);
            Comm.IXinZhongXin.IDCardData info = (Comm.IXinZhongXin.IDCardData)Marshal.PtrToStructure(buffer, typeof(Comm.IXinZhongXin.IDCardData));
            //初始化内存
            string strInit = "";
            info.Address = strInit;
            info.Born = strInit;
            info.IDCardNo = strInit;
            info.Name = strInit;
            info.PhotoFileName = strInit;
            info.Nation = strInit;
            info.reserved = strInit;
            info.UserLifeBegin = strInit;
            info.UserLifeEnd = strInit;
            info.GrantDept = strInit;
            info.Sex = strInit;
            //转为内存结构体
            Marshal.StructureToPtr(info, buffer, true);

            try
            {
                Hashtable hashTable = new Hashtable();
                // Both arrays are passed by ref to their first element so the native calls can
                // write into them; their contents are not read afterwards.
                byte[] b_Data = new byte[4];
                byte[] sBuf = new byte[8];
                Comm.IXinZhongXin.Syn_SetBornType(1);
                //打开端口
                if (Comm.IXinZhongXin.Syn_OpenPort(iModel) != 0)
                {
                    throw new Exception("打开端口失败");
                }

                if (Comm.IXinZhongXin.Syn_SetMaxRFByte(iModel, 80, 0) != 0)
                {
                    throw new Exception("读取身份证信息失败");
                }

                //找卡
                int findResult = Comm.IXinZhongXin.Syn_StartFindIDCard(iModel, ref b_Data[0], 0);
                if (findResult != 0)
                {
                    throw new Exception("找卡失败");
                }

                int selectResult = Comm.IXinZhongXin.Syn_SelectIDCard(iModel, ref sBuf[0], 0);
                if (selectResult != 0)
                {
                    throw new Exception("选卡失败");
                }
                int readResult = Comm.IXinZhongXin.Syn_ReadMsg(iModel, 0, ref info);
                // The buffer is freed and reset to IntPtr.Zero so the catch block skips freeing it
                // again when a later step throws.
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
                if (readResult != 0)
                {
                    throw new Exception("读取身份证的基本信息失败");
                }

                byte[] bytePhotos = null;
                // If no photo file name came back, Photo is stored as null; otherwise the file is
                // read into memory and then deleted.
                if (!string.IsNullOrEmpty(info.PhotoFileName))
                {
                    bytePhotos = System.IO.File.ReadAllBytes(info.PhotoFileName);

                    System.IO.File.Delete(info.PhotoFileName);

                }

                // Only the exact string 男 maps to 1; any other value, including one with padding,
                // maps to 0.
                short sexType = (info.Sex == "男") ? (short)1 : (short)0; //1 male 0 female

                hashTable.Add("Name", info.Name.Trim());
                hashTable.Add("Sex", sexType);
                hashTable.Add("CertNo", info.IDCardNo.Trim());
                // Parsing, formatting as yyyy-MM-dd and parsing again keeps only the date at
                // midnight; an unparsable Born throws and is reported through the catch block.
                DateTime bornTime = DateTime.Parse(DateTime.Parse(info.Born).ToString("yyyy-MM-dd"));
                hashTable.Add("Birthday", bornTime);
                hashTable.Add("Address", info.Address.Trim());
                hashTable.Add("Photo", bytePhotos);
                // The trimmed nation text gets the suffix 族 and is matched against the nation
                // list; First throws when nothing matches, which also ends in the catch block.
                hashTable.Add("Nation", Comm.Nations.InitNation().Where(x => x.Nation == info.Nation.Trim() + "族").First().NationId);

                ht = hashTable;
                Comm.IXinZhongXin.Syn_ClosePort(iModel);

                Comm.IXinZhongXin.Syn_ResetSAM(iModel, 0);

                return "Success";
            }
            catch (Exception ex)
            {
                //处理非托管内存
                if (buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(buffer);
                }
                // These calls run whichever step failed, including when the port never opened.
                Comm.IXinZhongXin.Syn_ClosePort(iModel);
                Comm.IXinZhongXin.Syn_ResetSAM(iModel, 0);
                ht = null;
                return ex.Message;
            }
        }

        /// <summary>
        /// Mode 1 turns 20060808 into 2006-08-08 and mode 2 into 2006.08.08; input shorter than
        /// eight characters, or any other mode, yields an empty string.
        /// </summary>
        private string ConvertDate(string str, int mode)
        {
            if (1 == mode)           //出生时间转换为2006-08-08
            {
                if (str.Length >= 8)
                {
                    string year = str.Substring(0, 4);
                    string month = str.Substring(4, 2);
                    string day = str.Substring(6, 2);
                    return string.Format("{0}-{1}-{2}", year, month, day);
                }
            }
            else if (2 == mode)      //生效日期转换为2006.08.08
            {
                // The literal 长期 is returned unchanged before the length check.
                if (str.Equals("长期"))
                {
                    return "长期";
                }
                if (str.Length >= 8)
                {
                    string year = str.Substring(0, 4);
                    string month = str.Substring(4, 2);
                    string day = str.Substring(6, 2);
                    return string.Format("{0}.{1}.{2}", year, month, day);
                }
            }

            return "";
        }

        #endregion
    }
}
