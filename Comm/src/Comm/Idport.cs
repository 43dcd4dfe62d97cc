namespace Comm
{
    /// <summary>
    /// 读卡器类型
    /// </summary>
    public enum ShengTypes
    {
        Eb509,
        m_port,
        Jinlun
    }

    /// <summary>
    /// 读卡器端口换算
    /// </summary>
    public class Idport
    {
        /// <summary>
        /// 获取端口号
        /// </summary>
        /// <param name="type">读卡器类型</param>
        /// <param name="port">端口</param>
        /// <returns>COM1..COM4 give 1..4, any other port (USB) 1001</returns>
        public int ModeByHardface(ShengTypes type, string port)
        {
            int portNo = 1;
            switch (port)
            {
                case "COM1":
                    portNo = 1;
                    break;
                case "COM2":
                    portNo = 2;
                    break;
                case "COM3":
                    portNo = 3;
                    break;
                case "COM4":
                    portNo = 4;
                    break;
                default:
                    portNo = 1001;
                    break;
            }
            return portNo;
        }
    }
}
