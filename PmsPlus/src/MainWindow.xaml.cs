using System;
using System.Windows;
using Comm;

namespace PmsPlus
{
    /// <summary>
    /// 主窗口：没有授权码时先显示授权窗口，存下授权码后才启动服务
    /// </summary>
    public partial class MainWindow : Window
    {
        public static bool isAuthorize = false;

        public MainWindow()
        {
            InitializeComponent();
            var ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "Setting.ini");
            if (string.IsNullOrEmpty(ini.IniReadValue("Setting", "auth")))
            {
                new authorize().ShowDialog();
                if (string.IsNullOrEmpty(ini.IniReadValue("Setting", "auth")))
                {
                    Application.Current.Shutdown();
                    return;
                }
            }
            PmsPlusServer.Start();
        }
    }
}
