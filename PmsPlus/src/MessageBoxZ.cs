using System.Diagnostics;

namespace PmsPlus
{
    /// <summary>
    /// 提示框：记录并显示信息
    /// </summary>
    public class MessageBoxZ
    {
        public static void MessageBox(string message)
        {
            Trace.WriteLine(message);
            System.Windows.Forms.MessageBox.Show(message);
        }
    }
}
