/*
 * Declares public entry points into Sdtapi.dll for opening and closing the reader port,
 * authenticating a card and reading its base message into a caller-supplied byte buffer.
 */
using System.Runtime.InteropServices;

namespace IJinlun_new
{
    /// <summary>
    /// Each import names its entry point, StdCall and a character set explicitly; ReadBaseMsg takes
    /// the length by ref.
    /// </summary>
    public class IJinlun
    {
        //接口初始化
        [DllImport("Sdtapi.dll",CharSet=CharSet.Unicode, EntryPoint="InitComm", CallingConvention=CallingConvention.StdCall)]
        public static extern int InitComm(int iPort);

        //关闭读卡机端口
        [DllImport("Sdtapi.dll", CharSet = CharSet.Unicode, EntryPoint = "CloseComm", CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseComm();
        
        //读卡器读卡
        [DllImport("Sdtapi.dll", CharSet = CharSet.Ansi, EntryPoint = "ReadBaseMsg", CallingConvention = CallingConvention.StdCall)]
        public static extern int ReadBaseMsg(byte[] pMsg,ref int len);

        //读卡器卡认证
        [DllImport("Sdtapi.dll", CharSet = CharSet.Unicode, EntryPoint = "Authenticate", CallingConvention = CallingConvention.StdCall)]
        public static extern int Authenticate();

    }
}
