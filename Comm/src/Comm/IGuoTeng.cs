using System.Runtime.InteropServices;

namespace Comm
{
    /// <summary>
    /// termb.dll 读卡接口；文字字段为 GB2312 字节，返回写入的字节数
    /// </summary>
    public class IGuoTeng
    {
        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int InitComm(int port);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Authenticate();

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int Read_Content(int active);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseComm();

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleName(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleSex(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleNation(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleBirthday(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleAddress(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleIDCode(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetDepartment(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetStartDate(byte[] buf, int len);

        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetEndDate(byte[] buf, int len);
    }
}
