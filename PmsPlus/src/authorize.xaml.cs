/*
 * Shows a dialog that checks a typed authorization code against a hotel-info endpoint. If the JSON
 * reply's "code" is "0", it saves the code to Setting.ini and closes; otherwise it shows the
 * returned message and stays open.
 */
using Comm;
using System;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PmsPlus.mainService;

namespace PmsPlus
{
    /// <summary>
    /// authorize.xaml 的交互逻辑
    /// </summary>
    public partial class authorize : Window
    {
        public authorize()
        {
            InitializeComponent();
        }

        private void btnAutho_Click(object sender, RoutedEventArgs e)
        {
            string result = string.Empty;
            var ini = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "Setting.ini");
            MainWindow.isAuthorize = true;
            // The typed code is appended directly to the endpoint URL as is.
            var response2 = HttpRequest.HttpGet(Consts.GetHotelInfoURL + txtAutho.Text);
            JObject hotelObj = JObject.Parse(response2);
            if (hotelObj["code"].ToString() != "0")//通过授权码获取酒店名称
            {
                MessageBox.Show("授权码错误"+ hotelObj["message"].ToString());
                return;
            }
            else {
                // Saved under section Setting, key auth, only after a successful reply.
                ini.WriteString("Setting", "auth", txtAutho.Text);
                this.Close();
            }          
        }
    }
}
