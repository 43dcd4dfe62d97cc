using System.Runtime.InteropServices;

namespace Comm
{
    /// <summary>
    /// RdCard.dll 读卡接口：0x41 初始化，0x43 读基本信息(wx.txt)，0x44 读照片(zp.bmp)，0x42 关闭；成功返回 62171 或 62172
    /// </summary>
    public class IdCalviNiaFinger
    {
        [DllImport("RdCard.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int UCommand1(ref byte pCmd, ref int parg0, ref int parg1, ref int parg2);
    }
}
