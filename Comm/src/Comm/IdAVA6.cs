/*
 * Declares the platform-invoke bindings to a native document-recognition library (idcarddll.dll)
 * and the fixed-size structs that library fills. A caller passes an image file name as a char
 * array and a struct by ref; the native code writes the recognized fields into that struct's byte
 * arrays and returns an int status. The recognition imports come in pairs: each *ALL entry point
 * has an *OnlyALL counterpart with the same parameters. No CharSet is given, so text and chars are
 * marshalled as ANSI. The byte fields come back raw, and callers choose the encoding and cut off
 * trailing padding.
 */
using System;
using System.Runtime.InteropServices;


namespace Comm
{
    /// <summary>
    /// 高拍仪接口类，封装了AVA6扫描仪C语言动态链接库接口
    /// </summary>
    public class IdAVA6
    {
        //加载库文件，需要绝对路径
        [DllImport("kernel32")]
        public static extern int LoadLibrary(string libname);
        /// <summary>
        /// 加载IDCARD动态库
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int LoadIdcardLibrary();
        /// <summary>
        /// 身份证识别
        /// </summary>
        /// <param name="imgfile_name">切边生成的身份证图片文件名</param>
        /// <param name="card">身份证信息结构体输出参数</param>
        /// <param name="bSaveResultFile">是否保存识别信息结果文件 true保存 false不保存 默认false</param>
        /// <param name="nHandPrint">是否进行手印检测: 1手印检测 2不进行检测，默认0不进行</param>
        /// <param name="nContent">身份证识别内容要求检测: 1个人信息，2身份证号，0全部，默认0</param>
        /// <param name="HeadImgFName">不空：根据指定照片路径输出照片图片，为空：使用默认照片路径输出照片图片</param>
        /// <returns>0识别成功,-1设备未安装,-2设备未打开,-3打开设备识别信息失败,-4未识别到身份证,-5切边读卡失败,-6身份证切边处理失败</returns>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogIdcardExALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile, int nHandPrint,
            int nContent, char[] HeadImgFName, Int16 nButtonType);
        /// <summary>
        /// 绿色通道识别身份证
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogNewIdcardALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
             int nContent, char[] HeadImgFName);
        /// <summary>
        /// 绿色通道识别身份证背面
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogNewIdBackALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile);
        /// <summary>
        /// 港澳台回乡证识别
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogDPALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile, int nContent,
            char[] HeadImgFName);
        /// <summary>
        /// 护照识别
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogPassPortALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
            int nContent, char[] HeadImgFName);
        /// <summary>
        /// 军官证识别
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogSoldieryCardALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
            int nType, char[] HeadImgFName);
        /// <summary>
        /// 营业执照识别
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogLicenseALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
             char[] HeadImgFName);

        /// <summary>
        /// RecogLaissezPasserALL takes the same parameters as RecogDPALL and RecogPassPortALL: the
        /// image name, the output card, the save flag, a content selector and a photo path.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogLaissezPasserALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
            int nContent, char[] HeadImgFName);

        /// <summary>
        /// ScanImageEx fills no struct and returns only an int status. Its Int16 is the same
        /// button-type argument that RecogIdcardExALL takes last.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int ScanImageEx(char[] imgfile_name, Int16 nButtonType);

        /// <summary>
        /// RecogIdcardOnlyALL has exactly the signature of RecogIdcardExALL, so the parameter and
        /// return-code notes there describe what each argument carries; it is still a separate
        /// native entry point.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogIdcardOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile, int nHandPrint,
        int nContent, char[] HeadImgFName, Int16 nButtonType);

        /// <summary>
        /// From here on, each *OnlyALL import mirrors the parameter list of the matching *ALL
        /// import above. This one matches RecogPassPortALL.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogPassPortOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
            int nContent, char[] HeadImgFName);

        /// <summary>
        /// Matches RecogNewIdcardALL: a content selector and photo path, but no hand-print flag and
        /// no button type.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogNewIdcardOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
         int nContent, char[] HeadImgFName);

        /// <summary>
        /// Matches RecogNewIdBackALL, which takes only the image name, the output card and the save
        /// flag.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogNewIdBackOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile);

        /// <summary>
        /// Matches RecogSoldieryCardALL; its int parameter is named nType rather than nContent.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogSoldieryCardOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
        int nType, char[] HeadImgFName);

        /// <summary>
        /// Matches RecogLicenseALL, which has no content selector.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogLicenseOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
        char[] HeadImgFName);

        /// <summary>
        /// Matches RecogLaissezPasserALL.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogLaissezPasserOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile,
        int nContent, char[] HeadImgFName);

        /// <summary>
        /// Matches RecogDPALL.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogDPOnlyALL(char[] imgfile_name, ref IDCARD_ALL card, bool bSaveResultFile, int nContent,
            char[] HeadImgFName);

        /// <summary>
        /// Vehicle-licence recognition writes into a VEHICLELICENS_ALL instead of IDCARD_ALL. The
        /// struct must go by ref so that the native writes are copied back to the caller.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogVehicleLicenseEXOnlyALL(char[] imgfile_name, ref VEHICLELICENS_ALL VL, bool bSaveResultFile);

        /// <summary>
        /// Same parameter list as RecogVehicleLicenseEXOnlyALL above.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int RecogVehicleLicenseEXALL(char[] imgfile_name, ref VEHICLELICENS_ALL VL, bool bSaveResultFile);

        /// <summary>
        /// By default a bool return is marshalled as a 4-byte Win32 BOOL, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool CheckAVA6Scanner();

        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern string GetVersionInfo();

        /// <summary>
        /// The managed string is passed as a null-terminated ANSI string because no CharSet is set.
        /// The result is read as a BOOL, as in the check above.
        /// </summary>
        [DllImport("idcarddll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern bool CheckA6GreenSI(string lpszUserID);

        /// <summary>
        /// Marshalled with the default sequential layout, each field is an inline block of exactly
        /// SizeConst bytes: 40+10+20+50+200+50+10+40+100 = 520 bytes in all. Field order and sizes
        /// must match the native struct. Changing any SizeConst or reordering the fields shifts
        /// every field after it. The number field holds an ID-card or passport number, depending on
        /// which recognizer filled it.
        /// </summary>
        public struct IDCARD_ALL
        {
            /// <summary>
            /// 姓名
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] name;

            /// <summary>
            /// 性别
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] sex;

            /// <summary>
            /// 民族
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] people;

            /// <summary>
            /// 出生日期
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] birthday;

            /// <summary>
            /// 地址
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public byte[] address;

            /// <summary>
            /// 签发日期
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] signdate;

            /// <summary>
            /// 有效期限
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] validterm;

            /// <summary>
            /// 身份证号码/护照号码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] number;

            /// <summary>
            /// 签发机关
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] other;

        }

        /// <summary>
        /// Laid out like IDCARD_ALL, as sequential inline byte blocks whose sizes total
        /// 30+50+100+200+100+30+40+40+20+20+10+10 = 650 bytes. The native struct must have the same
        /// order and sizes, or every later field reads from the wrong offset.
        /// </summary>
        public struct VEHICLELICENS_ALL
        {
            /// <summary>
            /// 号牌号码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public byte[] PlateNo;

            /// <summary>
            /// 车辆类型
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
            public byte[] VehicleType;

            /// <summary>
            /// 所有人
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] Owner;

            /// <summary>
            /// 住址
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 200)]
            public byte[] Address;

            /// <summary>
            /// 品牌型号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
            public byte[] Model;

            /// <summary>
            /// 使用性质
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public byte[] UseCharacter;

            /// <summary>
            /// 发动机号码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] EngineNo;

            /// <summary>
            /// 识别代号VIN码
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public byte[] VIN;

            /// <summary>
            /// 注册日期
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] RegisterDate;

            /// <summary>
            /// 发证日期
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] IssueDate;

            /// <summary>
            /// 核定载客
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] CheckedGuests;

            /// <summary>
			/// 检验记录
			/// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] CheckedQuality;
        }
    }
}
