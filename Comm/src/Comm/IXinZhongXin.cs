using System.Runtime.InteropServices;

namespace Comm
{
    /// <summary>
    /// SynIDCardAPI.dll 读卡接口；各调用成功返回 0
    /// </summary>
    public class IXinZhongXin
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IDCardData
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string Name;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string Sex;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Nation;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
            public string Born;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 72)]
            public string Address;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 38)]
            public string IDCardNo;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string GrantDept;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
            public string UserLifeBegin;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
            public string UserLifeEnd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 38)]
            public string reserved;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string PhotoFileName;
        }

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void Syn_SetBornType(int type);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_OpenPort(int port);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_ClosePort(int port);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SetMaxRFByte(int port, byte maxByte, int ifOpen);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_ResetSAM(int port, int ifOpen);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_StartFindIDCard(int port, ref byte manaInfo, int ifOpen);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_SelectIDCard(int port, ref byte manaMsg, int ifOpen);

        [DllImport("SynIDCardAPI.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Syn_ReadMsg(int port, int ifOpen, ref IDCardData cardData);
    }
}
