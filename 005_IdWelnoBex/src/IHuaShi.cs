using System.Runtime.InteropServices;

namespace IdWelnoBex
{
    /// <summary>
    /// termb.dll 读卡接口（GB2312 字段，返回写入的字节数）
    /// </summary>
    public class IHuaShi
    {
        [DllImport("termb.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int GetPeopleSex(byte[] buf, int len);
    }
}
