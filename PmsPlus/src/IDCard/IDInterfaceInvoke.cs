using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using PmsPlus.mainService;
using System.Text.RegularExpressions;


namespace PmsPlus.IDCard
{
    public class IDInterfaceInvoke
    {

        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public static  string dllpath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "IdZhongAn";

        private delegate int InitIDCard([MarshalAs(UnmanagedType.LPWStr)] string userID, int nType, [MarshalAs(UnmanagedType.LPWStr)] string lpDirectory); 
        private delegate int GetFieldNameEx(int nAttribute, int nIndex, [MarshalAs(UnmanagedType.LPWStr)] string ArrBuffer, ref int nBufferLen);
        private delegate int GetCurrentDevice([MarshalAs(UnmanagedType.LPWStr)] string ArrDeviceName, int nLength);

        private delegate void GetVersionInfo([MarshalAs(UnmanagedType.LPWStr)] string ArrVersion,int nLength);

        private delegate bool CheckDeviceOnline();

        private delegate void ResetIDCardID(); 
        private delegate int AddIDCardID(int nMainID, int[] nSubID, int nSubIdCount);
        private delegate int DetectDocument();
        private delegate void SetRecogDG(int nDG);

        private delegate void SetRecogVIZ(bool bRecogVIZ);

        private delegate int SetConfigByFile([MarshalAs(UnmanagedType.LPWStr)] string strConfigFile);

        private delegate void SetSaveImageType(int nImageType);

        private delegate void FreeIDCard();

        private delegate int GetDeviceSN([MarshalAs(UnmanagedType.LPWStr)] string ArrSn, int nLength);

        private delegate int SaveImageEx([MarshalAs(UnmanagedType.LPWStr)] string lpFileName, int nType);

        private delegate int AutoProcessIDCard(ref int nCardType);

        private delegate int GetRecogResultEx(int nAttribute, int nIndex, [MarshalAs(UnmanagedType.LPWStr)] string lpBuffer, ref int nBufferLen);

        private delegate int SDT_OpenPort(int iPort);
        private delegate int SDT_ClosePort(int iPort);



        private delegate int SDT_StartFindIDCard(int iPort, ref Byte pRAPDU, int iIfOpen);

        private delegate int SDT_SelectIDCard(int iPort, ref Byte pRAPDU, int iIfOpen);

        private delegate int SDT_ReadBaseMsg(int iPort, ref Byte pucCHMsg, ref int puiCHMsgLen, ref Byte pucPHMsg, ref int puiPHMsgLen, int iIfOpen);

        private delegate int SDT_ReadNewAppMsg(int iPort, ref Byte pucAppMsg, ref int puiAppMsgLen, int iIfOpen);

        private delegate int GetBmp(string filename, int nType);

        private delegate int SDT_GetSAMIDToStr(int iPortID, ref Byte pcSAMIDStr, int iIfOpen);

        private delegate int SDT_GetSAMID(int iPortID, ref Byte pcSAMID, int iIfOpen);

        private InitIDCard pInitIDCard = null;
        private GetFieldNameEx pGetFieldNameEx = null;
        private GetCurrentDevice pGetCurrentDevice = null;
        private GetVersionInfo pGetVersionInfo = null;
        private CheckDeviceOnline pCheckDeviceOnline = null;
          
        private ResetIDCardID pResetIDCardID = null;
        private AddIDCardID pAddIDCardID = null;
        private DetectDocument pDetectDocument = null;
        private SetRecogDG pSetRecogDG = null;
        private SetRecogVIZ pSetRecogVIZ = null;
        private SetConfigByFile pSetConfigByFile = null;
        private SetSaveImageType pSetSaveImageType = null;
        private FreeIDCard pFreeIDCard = null;
        private GetDeviceSN pGetDeviceSN = null;
        private SaveImageEx pSaveImageEx = null;
        private AutoProcessIDCard pAutoProcessIDCard = null;
        private GetRecogResultEx pGetRecogResultEx = null;

     
        private SDT_OpenPort pSDT_OpenPort = null;  
        private SDT_ClosePort pSDT_ClosePort = null;
        private SDT_StartFindIDCard pSDT_StartFindIDCard = null;
        private SDT_SelectIDCard pSDT_SelectIDCard = null;
        private SDT_ReadBaseMsg pSDT_ReadBaseMsg = null;
        private SDT_ReadNewAppMsg pSDT_ReadNewAppMsg = null;
        private GetBmp pGetBmp = null;
        private SDT_GetSAMIDToStr pSDT_GetSAMIDToStr = null;
        private SDT_GetSAMID pSDT_GetSAMID = null;

        private Byte[] pucCHMsg = new Byte[512];
        private Byte[] pucPHMsg = new Byte[1024];

        private bool m_bLoad = false;
        private int m_nOpenPort = 0;
        private bool m_bDevice;

        private bool m_bIsIDCardLoaded = false;
        private bool bEnd = false;
        private string m_strLogPath = System.AppDomain.CurrentDomain.BaseDirectory;


        private string IDCardpath = @"" + System.AppDomain.CurrentDomain.BaseDirectory + "IDCard.txt";
        private string PassPortpath = @"" + System.AppDomain.CurrentDomain.BaseDirectory + "PassPort.txt";

        #region "主方法"
        public void AutoClassAndRecognize(object sender, EventArgs e)
        {
            string Jsondata="{";
            if (!m_bIsIDCardLoaded)
                return ;

            if (bEnd)
                return ;
            else
                bEnd = true;

            int nRet = 0;

            CheckDeviceOnLine();

            if (!m_bDevice)
            {
                bEnd = false;
                return;
            }

            nRet = pDetectDocument();

            if (nRet == 1)
            {
                int nRecogDG = 0;
                int nSaveImage = 0;

                nRecogDG |= 2;      // id
                nRecogDG |= 4;      // img
 
                nRecogDG |= 2048;   // back photo
                nRecogDG |= 4096;   // back img

                nSaveImage |= (int)2;   //ID
                nSaveImage |= (int)4;   //IMG

   
                bool bRecogVIZ = true;

                pSetRecogDG(nRecogDG);
                pSetSaveImageType(nSaveImage);
  
                pSetRecogVIZ(bRecogVIZ);
                int nCardType=0;
                nRet = pAutoProcessIDCard(ref nCardType);


                // 识别证件类型
                WriteLog.WriteLogMsg("自动识卡结果：" + nRet);
                WriteLog.WriteLogMsg("卡类型：" + nCardType);

                if (nRet > 0)
                {
                    Int32 nBufLen = 128;            // value and value length
                    Int32 nInBufLen = nBufLen;
                    string ArrBuffer;
                    string FieldName;
                    int nIndex = 0;

                    while (true)
                    {
                        ArrBuffer = new string('\0', nBufLen);
                        FieldName = new string('\0', nBufLen);
                        nRet = pGetRecogResultEx(1, nIndex, ArrBuffer, ref nInBufLen);
                        if (nRet == 3)
                            break;
                        nInBufLen = nBufLen;

                        pGetFieldNameEx(1, nIndex, FieldName, ref nInBufLen);
                        nInBufLen = nBufLen;


                        Jsondata = Jsondata + "\"" + FieldName + "\":";
                        Jsondata = Jsondata + "\"" + ArrBuffer + "\",";

                        nIndex += 1;
                    }
                    if (Jsondata != "{")
                    {
                        Jsondata   = Jsondata.Substring(0, Jsondata.Length - 1) +"}";
                        Jsondata = Jsondata.Replace(" ", "");     // 半角空格
                        Jsondata = System.Text.RegularExpressions.Regex.Replace(Jsondata, @"\s", "");      // 全角空格
                        WriteLog.WriteLogMsg("读卡数据：" + Jsondata);
                    }
                    else
                        Jsondata = "{";
                    #region 获取人像
                    if (nCardType == 1)
                    {
                        Jsondata = "";
                        nBufLen = 128;            // value and value length
                        nInBufLen = 42000;
                        nIndex = 0;
                        while (true)
                        {
                            string ArrBuffer2 = string.Empty;
                            string FieldName2 = string.Empty;
                            if (pGetRecogResultEx(0, nIndex, ArrBuffer2, ref nInBufLen) == 3)
                                break;
                            nInBufLen = nBufLen;

                            pGetFieldNameEx(0, nIndex, FieldName2, ref nInBufLen);
                            WriteLog.WriteLogMsg(ArrBuffer2);
                            WriteLog.WriteLogMsg(FieldName2);
                            Jsondata += "\"" + FieldName2 + "\":";
                            Jsondata += "\"" + ArrBuffer2 + "\",";
                            WriteLog.WriteLogMsg(Jsondata);
                            nInBufLen = 42000;
                            nIndex += 1;
                        }
                        Jsondata = Jsondata.Substring(0, Jsondata.Length - 1) + "}";
                    }
                    #endregion
                    Stream s = null;
                    string path = "";
                    try
                    {

                        Jsondata = Jsondata.Replace(" ", "");     // 半角空格
                        Jsondata = System.Text.RegularExpressions.Regex.Replace(Jsondata, @"\s", "");      // 全角空格
                        Jsondata = Jsondata.Replace("\0","");                      

                        //登记写入人证信息写入
                        if (Jsondata.Contains("护照"))
                            path = PassPortpath;
                        else
                            path = IDCardpath;
                        WriteLog.WriteLogMsg("写数据路径：" + path);
                        s = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                        StreamWriter sw = new StreamWriter(s, System.Text.Encoding.UTF8);
                        sw.WriteLine(Jsondata);
                        sw.Flush();
                        s.Flush();
                        sw.Close();
                        sw.Dispose();
                        s.Close();
                        s.Dispose();
                    }
                    catch (IOException ex)
                    {
                        s = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        StreamWriter sw = new StreamWriter(s, Encoding.ASCII);
                        sw.WriteLine("异常：" + ex.Message);
                        sw.Flush();
                        s.Flush();
                        sw.Close();
                        sw.Dispose();
                        s.Close();
                        s.Dispose();
                    }

                    if (Jsondata == "{")
                        Jsondata = "{\"code\":\"-1\",\"msg\":\"no any DG info\"}";
                    WriteLog.WriteLogMsg(Jsondata);
                }
                else
                {
                    bEnd = false;
                    Jsondata = "{\"code\":\"" + nRet + "\",\"msg\":\"fail to read the card\",\"data\":\"{}\"}";
                    WriteLog.WriteLogMsg(Jsondata);
                
                }
            }
            bEnd = false;
        
        }
        public string LoadKernal()
        {
            
            string UserID = "YOUR_USER_ID";

            if (!LoadDllIDCard())
            {
                return "{\"code\":\"-1\",\"msg\":\"LoadDllIDCard失败\",\"data\":null}";
            }

            Int32 nRet;
            string ConfigFile = dllpath + @"\IDCardConfig-示例.ini";

            nRet = pInitIDCard(UserID, 1, dllpath);  

            switch (nRet)
            {
                case 1:   
                    WriteLog.WriteLogMsg("UserID error.");
                    break;
                case 2:   
                    WriteLog.WriteLogMsg("Init Device failed.");
                    break;
                case 3:  
                    WriteLog.WriteLogMsg("Init certificate core failed.");
                    break;
                case 4:  
                    WriteLog.WriteLogMsg("The authorization file was not found.");
                    break;
                case 5:  
                    WriteLog.WriteLogMsg("Failed to load template file.");
                    break;
                case 6: 
                    WriteLog.WriteLogMsg("Failed to initialize card reader.");
                    break;
                case 0:
                    WriteLog.WriteLogMsg("配置路径：" + ConfigFile);
                     //处理配置文件
                    nRet = pSetConfigByFile(ConfigFile);
                    WriteLog.WriteLogMsg("配置结果：" + nRet);

                    // 读取序列号 和离线状态
                    m_bIsIDCardLoaded = true;

                    if (!GetDeviceSNS())
                    {
                        return
                            "{\"code\":\"-1\",\"msg\":\"GetDeviceSNS失败\",\"data\":null}";
                    }

                    if (!CheckDeviceOnLine())
                    {
                        return
                            "{\"code\":\"-1\",\"msg\":\"CheckDeviceOnLine失败\",\"data\":null}";
                    }

                    if (!getCurrDeviceName())
                    {
                        return "{\"code\":\"-1\",\"msg\":\"getCurrDeviceName失败\",\"data\":null}";
                    }
                    // 获取版本信息
                    if (!getSDKVersion())
                    {
                        return "{\"code\":\"-1\",\"msg\":\"getSDKVersion失败\",\"data\":null}";
                    }

                    LoadDLL();
                    if ( m_bLoad )
                    {
                        WriteLog.WriteLogMsg("The stdapi.dll is loaded successfully.");
                    }
                    else
                    {
                        WriteLog.WriteLogMsg("The stdapi.dll is loaded failed.");
                        return
                           "{\"code\":\"-1\",\"msg\":\"The stdapi.dll is loaded failed.\",\"data\":null}";
                    }
                    GetDeviceRFIDSN();

                    m_strLogPath = dllpath + "\\InterFaceLog.log";

                    return
                          "{\"code\":\"0\",\"msg\":\"LoadKernal成功\",\"data\":null}";
            }


            return
                 "{\"code\":\"-1\",\"msg\":\"pInitIDCard失败\"" + nRet + ",\"data\":null}";

        }

        public bool getCurrDeviceName()
        {
            if (! m_bIsIDCardLoaded)
            {
                WriteLog.WriteLogMsg("Please successful loading recognition engine.");
                return false;
            }

            string strName = new string('\0', 128);
            pGetCurrentDevice(strName,128);

            WriteLog.WriteLogMsg("设备名称：" + strName);
            return true;   
        }

        private bool getSDKVersion()
        {
          
            if (! m_bIsIDCardLoaded)
            {
                WriteLog.WriteLogMsg("Please successful loading recognition engine");
                return false;
            }

            string strVersion = new string('\0', 128);
            pGetVersionInfo(strVersion, 128);  

            WriteLog.WriteLogMsg("版本号" + strVersion);

            return true;
        }

        private bool CheckDeviceOnLine()
        {
            if (! m_bIsIDCardLoaded)
            {
                WriteLog.WriteLogMsg("Please successful loading recognition engine.");
                return false;
            }

            bool bOnLine;
            bOnLine = pCheckDeviceOnline();
            if (bOnLine)
            {
                WriteLog.WriteLogMsg("The device is online.");
                m_bDevice = true;
                return true;
            }
            else
            {
                WriteLog.WriteLogMsg("The device is not offline.");
                m_bDevice = false;
                return false;
            }
        }
        #endregion

        #region "读取设备序列号"
        private bool GetDeviceSNS()
        {
           
            if (!m_bIsIDCardLoaded)
            {
                WriteLog.WriteLogMsg("Please successful loading recognition engine.！");
                return false;
            }

            String strSN = new String('\0', 16);

            if (pGetDeviceSN(strSN,16) == 0)
            {
                WriteLog.WriteLogMsg("DeviceSN:" + strSN);
                return true;
            }
            else
            {
                WriteLog.WriteLogMsg("Failed to get Device Sequence");
                return false;
            }
        }

        private bool GetDeviceRFIDSN()
        {
           
            if (!m_bLoad)
            {
                WriteLog.WriteLogMsg("Please successful loading recognition engine.！");
                return false;
            }

            byte[] ArrSn = new byte[1024];
            if (pSDT_GetSAMIDToStr(m_nOpenPort, ref ArrSn[0], 0) == 0x90)
            {
                WriteLog.WriteLogMsg("ArrSN：" + System.Text.Encoding.UTF8.GetString(ArrSn));
              
                
            }
           else
            {
                WriteLog.WriteLogMsg("Failed to get Device Sequence");
                return false;
            }

            byte[] ArrSn1 = new byte[64];
            byte[] cSamID_1 = new byte[129];
            if (pSDT_GetSAMID(m_nOpenPort, ref ArrSn1[0], 0) == 0x90)
            {
                int nIndex = 0;

                for (int i = 0; i < ArrSn1.Length; i++)          //内存分配的数组个数要比SN字符串长度小
                {
                    int nByte = ArrSn1[i] / 16;
                    cSamID_1[nIndex++] = (byte)AscllToInt(nByte);
                    cSamID_1[nIndex++] = (byte)AscllToInt(ArrSn1[i] % 16);
                }


              

                string str1 = new ASCIIEncoding().GetString(cSamID_1);

               

                for (int i = str1.Length - 1; i != 0; i--)
                {
                    if (str1[i] != '0' && str1[i] != 0)      // 数组元素不是'0‘, 去掉非数字结尾
                    {
                        break;
                    }
                    else
                    {
                        str1 = str1.Remove(str1.Length - 1, 1);
                    }
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        private int AscllToInt(int nVal)
        {
            int nRet = 0;
            if ((nVal + 0x30) >= 0x30 && (nVal + 0x30) <= 0x39)
            {
                nRet = nVal + 0x30;
            }
            if ((nVal + 0x37) >= 0x41 && (nVal + 0x37) <= 0x46)
            {
                nRet = nVal + 0x37;
            }
            return nRet;
        }
        #endregion


        #region "加载dll"
        public bool LoadDllapi()
        {
            string filepath = dllpath;
            filepath += @"\sdtapi.dll";
            WriteLog.WriteLogMsg("dll路径："+filepath);
            IntPtr pDll = MyDll.LoadLibrary(filepath);
            pSDT_OpenPort = (SDT_OpenPort)MyDll.LoadFunction<SDT_OpenPort>(pDll, "SDT_OpenPort");
            pSDT_ClosePort = (SDT_ClosePort)MyDll.LoadFunction<SDT_ClosePort>(pDll, "SDT_ClosePort");
            pSDT_StartFindIDCard = (SDT_StartFindIDCard)MyDll.LoadFunction<SDT_StartFindIDCard>(pDll, "SDT_StartFindIDCard");
            pSDT_SelectIDCard = (SDT_SelectIDCard)MyDll.LoadFunction<SDT_SelectIDCard>(pDll, "SDT_SelectIDCard");
            pSDT_ReadBaseMsg = (SDT_ReadBaseMsg)MyDll.LoadFunction<SDT_ReadBaseMsg>(pDll, "SDT_ReadBaseMsg");
            pSDT_ReadNewAppMsg = (SDT_ReadNewAppMsg)MyDll.LoadFunction<SDT_ReadNewAppMsg>(pDll, "SDT_ReadNewAppMsg");
            pSDT_GetSAMIDToStr = (SDT_GetSAMIDToStr)MyDll.LoadFunction<SDT_GetSAMIDToStr>(pDll, "SDT_GetSAMIDToStr");
            pSDT_GetSAMID = (SDT_GetSAMID)MyDll.LoadFunction<SDT_GetSAMID>(pDll, "SDT_GetSAMID");

            filepath = dllpath + @"\WltRS.dll";
            IntPtr pDll2 = MyDll.LoadLibrary(filepath);
            pGetBmp = (GetBmp)MyDll.LoadFunction<GetBmp>(pDll2, "GetBmp");
            if (pSDT_OpenPort == null || pSDT_ClosePort == null || pSDT_StartFindIDCard == null || pSDT_SelectIDCard == null
               || pSDT_ReadBaseMsg == null || pSDT_ReadNewAppMsg == null || pSDT_GetSAMIDToStr == null || pSDT_GetSAMID == null )
            {
                MyDll.FreeLibrary(pDll);
                WriteLog.WriteLogMsg("sdtapi.dll接口导出失败");
                return false;
            }

            if (pGetBmp == null)
            {
                MyDll.FreeLibrary(pDll2);
                WriteLog.WriteLogMsg("WltRS.dll接口导出失败");
                return false;
            }
           
            return true;
        }

        private void LoadDLL()
        {
            if (!m_bLoad)
            {
                if (!LoadDllapi())
                    return;

                for (int nPort = 1001; nPort < 1017; nPort++)
                {
                    if (144 == pSDT_OpenPort(nPort))
                    {
                        m_nOpenPort = nPort;
                        m_bLoad = true;                        
                        break;
                    }
                }
            }
            if (!m_bLoad)
            {
                WriteLog.WriteLogMsg("Open port failed！");
            }
        }

        public bool LoadDllIDCard()        //这里加载方法是动态加载内存里的dll
        {
            string filepath = dllpath;
            filepath += @"\IDCard.dll";

            IntPtr pDll = MyDll.LoadLibrary(filepath);
            if (pDll.ToInt64() == 0)
            {
                WriteLog.WriteLogMsg("Load " + filepath + " failed.");
                return false;
            }

            pInitIDCard = (InitIDCard)MyDll.LoadFunction<InitIDCard>(pDll, "InitIDCard");

            pGetFieldNameEx = (GetFieldNameEx)MyDll.LoadFunction<GetFieldNameEx>(pDll, "GetFieldNameEx");
          
            pGetCurrentDevice = (GetCurrentDevice)MyDll.LoadFunction<GetCurrentDevice>(pDll, "GetCurrentDevice");
           
         
            pGetVersionInfo = (GetVersionInfo)MyDll.LoadFunction<GetVersionInfo>(pDll, "GetVersionInfo");
            
          
            pCheckDeviceOnline = (CheckDeviceOnline)MyDll.LoadFunction<CheckDeviceOnline>(pDll, "CheckDeviceOnline");

            pResetIDCardID = (ResetIDCardID)MyDll.LoadFunction<ResetIDCardID>(pDll, "ResetIDCardID");
           
            pAddIDCardID = (AddIDCardID)MyDll.LoadFunction<AddIDCardID>(pDll, "AddIDCardID");

            pDetectDocument = (DetectDocument)MyDll.LoadFunction<DetectDocument>(pDll, "DetectDocument");

            pSetRecogVIZ = (SetRecogVIZ)MyDll.LoadFunction<SetRecogVIZ>(pDll, "SetRecogVIZ");

            pSetConfigByFile = (SetConfigByFile)MyDll.LoadFunction<SetConfigByFile>(pDll, "SetConfigByFile");

            pSetRecogDG = (SetRecogDG)MyDll.LoadFunction<SetRecogDG>(pDll, "SetRecogDG");

            pSetSaveImageType = (SetSaveImageType)MyDll.LoadFunction<SetSaveImageType>(pDll, "SetSaveImageType");

            pGetDeviceSN = (GetDeviceSN)MyDll.LoadFunction<GetDeviceSN>(pDll, "GetDeviceSN");

            pSaveImageEx = (SaveImageEx)MyDll.LoadFunction<SaveImageEx>(pDll, "SaveImageEx");

            pAutoProcessIDCard = (AutoProcessIDCard)MyDll.LoadFunction<AutoProcessIDCard>(pDll, "AutoProcessIDCard");

            pGetRecogResultEx = (GetRecogResultEx)MyDll.LoadFunction<GetRecogResultEx>(pDll, "GetRecogResultEx");

            pFreeIDCard = (FreeIDCard)MyDll.LoadFunction<FreeIDCard>(pDll, "FreeIDCard");
            
            if (pInitIDCard == null || pGetCurrentDevice == null || pGetVersionInfo == null || pCheckDeviceOnline == null || pResetIDCardID == null || pAddIDCardID == null || pDetectDocument == null || pGetDeviceSN == null
                || pSaveImageEx == null || pFreeIDCard == null || pAutoProcessIDCard == null || pGetRecogResultEx == null || pGetFieldNameEx == null
                || pSetRecogDG == null || pSetSaveImageType == null || pSetRecogVIZ == null || pSetConfigByFile == null)
            {
                MyDll.FreeLibrary(pDll);
                WriteLog.WriteLogMsg("Export IDCard API failed");
                return false;
            }

            WriteLog.WriteLogMsg("LoadDllIDCard Success");
            return true;
        }

        #endregion



        private string ConvertDate(string str, int mode)
        {
            string strYear, strMonth, strDay;
            if (mode == 1)
            {
                if (str.Length >= 8)
                {
                    strYear = str.Substring(0, 4);
                    strMonth = str.Substring(4, 2);
                    strDay = str.Substring(6, 2);
                    return string.Format("{0}-{1}-{2}", strYear, strMonth, strDay);
                }
            }
            else if (mode == 2)    // 驱动返回的 yyyymmdd
            {
                if (str.Equals("长期"))
                    return "长期";
                if (str.Length >= 8)
                {
                    strYear = str.Substring(0, 4);
                    strMonth = str.Substring(4, 2);
                    strDay = str.Substring(6, 2);
                    return string.Format("{0}.{1}.{2}", strYear, strMonth, strDay);
                }
            }

            return "";
        }

    }

    public static class MyDll
    {
        [DllImport("Kernel32.dll")]
        public static extern IntPtr LoadLibrary(string path);

        [DllImport("Kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);      // 返回值需要判断DLL是否成功卸载

        [DllImport("Kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);    // 返回值需要判断是否成功

        public static Delegate LoadFunction<T>(IntPtr hModule, string functionName)
        {
            IntPtr functionAddress = GetProcAddress(hModule, functionName);
            if (functionAddress.ToInt64() == 0)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(functionAddress, typeof(T));
        }
    }
}
