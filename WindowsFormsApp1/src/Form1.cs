/*
 * Provides a small Windows Forms window whose buttons talk to a networked device over TCP, list
 * matching processes and show an adapter's hardware address, writing every result into one rich
 * text box. The two device buttons read the address and port from app settings, open a fresh
 * socket each click, and send CRLF-terminated command lines through the shared SendMessage helper.
 * The second device button also sends a follow-up line and reads the reply. Socket and parsing
 * errors are caught and appended to the text box and the Trace output rather than thrown. The
 * device buttons clear the box first, while the process and address buttons append to what is
 * already there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Configuration;
namespace WindowsFormsApp1
{
    public class Form1 : Form
    {
        private RichTextBox richTextBox1;
        private Button button1;
        private Button button2;
        private Button button3;
        private Button button4;

        /// <summary>
        /// Declares a stdcall entry point in a native library; with CharSet.Ansi the StringBuilder
        /// arguments are buffers the native code fills with ANSI text, so each needs enough
        /// capacity before the call.
        /// </summary>
        [DllImport("HUNERF.dll", EntryPoint = "ReadMessage", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int ReadMessage(int Com, int nBlock, int Encrypt, ref int DBCardno, ref int DBCardtype,
            ref int DBPassLevel, StringBuilder CardPass, StringBuilder DBSystemcode, StringBuilder DBAddress,
            StringBuilder SDateTime);

        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sends one command line and reports success once the send returns; no reply is read, and
        /// the using declaration closes the socket when the handler exits.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            richTextBox1.Text = "";
            Trace.WriteLine("按钮点击发送数据事件");
            string aucSendBufStr = "CCC;EAHEARTBEAT;AM1\r\n"; 
            using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The hard-coded fallback applies only when the key is missing from the app settings;
            // a present but malformed value fails at the parse below.
            string ipAddress = ConfigurationManager.AppSettings["DeviceIp"] ?? "192.168.60.250";
            string PortString = ConfigurationManager.AppSettings["DevicePort"] ?? "4000";
            try
            {
                // The parsing sits inside the try, so a bad address or port shows up as a message
                // in the text box.
                EndPoint endPoint = new IPEndPoint(IPAddress.Parse(ipAddress), int.Parse(PortString));
                socket.Connect(endPoint);
                SendMessage(socket, endPoint, aucSendBufStr);
                richTextBox1.Text +=  "发送成功";
            }
            catch (Exception ex)
            {
                richTextBox1.Text += ex.Message;
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Encodes with the machine's default code page; SendTo is used on a socket that must
        /// already be connected.
        /// </summary>
        private void SendMessage(Socket socket, EndPoint remoteEndPoint, string Message)
        {
            byte[] ucMessageBuffer = Encoding.Default.GetBytes(Message);
            socket.SendTo(ucMessageBuffer, remoteEndPoint);
        }
        private void RichTextBox1_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Runs entirely on the UI thread, so the window stops responding during the 2-second pause
        /// and while waiting for the reply.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            richTextBox1.Text = "";
            Trace.WriteLine("按钮点击发卡事件");
            string aucSendBufStr2 = "";
            // Because aucSendBufStr2 is empty, the line ends with a bare GR field followed by
            // CRLF.
            string aucSendBufStr = "CCA;EA1;CO202110271400;GR" + aucSendBufStr2 + "\r\n";
            using Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            string ipAddress = ConfigurationManager.AppSettings["DeviceIp"] ?? "192.168.60.250";
            string PortString = ConfigurationManager.AppSettings["DevicePort"] ?? "4000";
            byte[] read = new byte[1024];
            //字符串接收返回数据
            string resultStr = "";
            // If the device sends nothing within 4000 ms, Receive throws a SocketException, which
            // the catch below reports.
            socket.ReceiveTimeout = 4000;//设置超时时间
            try
            {
                EndPoint endPoint = new IPEndPoint(IPAddress.Parse(ipAddress), int.Parse(PortString));
                socket.Connect(endPoint);
                SendMessage(socket, endPoint, aucSendBufStr);
                //延迟2秒
                Thread.Sleep(2000);
                // This line goes out on the same connection after the pause, so the reply read
                // below is whatever the device returns after both lines.
                string aucSendBufStr1 = "CCC; EA1;\r\n";
                SendMessage(socket, endPoint, aucSendBufStr1);
                // This loop runs while nothing has been collected yet.
                while (resultStr.Length == 0)
                {

                    // Receive returns as soon as any bytes arrive, up to the 1024-byte buffer.
                    int count = socket.Receive(read);//字符串接收返回数据

                    // ASCII decoding turns any byte above 127 into '?'.
                    string str = Encoding.ASCII.GetString(read, 0, count);
                    Trace.WriteLine("返回的数据:" + str);

                    resultStr += str;
                    // Only the bytes received are decoded; an answer of two or more characters
                    // ends the loop.
                    if (str.Length >= 2)
                    {
                        break;
                    }
                }
                richTextBox1.Text +=  "发送成功"+resultStr+ "\r\n发送的数据："+ aucSendBufStr;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                richTextBox1.Text += ex.Message + "\n";
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void Label1_Click(object sender, EventArgs e)
        {

        }

        private void TextBox1_TextChanged(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Appends the id of each running process with the fixed name, one per line, then the
        /// number of matches; finding a process other than this one only writes a trace line.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            Process currentProcess = Process.GetCurrentProcess();
            List<Process> processList = Process.GetProcessesByName("MELREVIO-Tools").ToList();
            Trace.WriteLine("processList的大小->" + processList.Count);
            if (processList.Count >= 1)
            {
                processList.ForEach(process =>
                {
                    richTextBox1.Text = richTextBox1.Text + process.Id + "\n";
                    Trace.WriteLine("执行了方法：" + richTextBox1.Text);
                    Trace.WriteLine("执行了方法：" + currentProcess.Id);
                    if (process.Id != currentProcess.Id)
                    {
                        Trace.WriteLine("执行了方法");
                    }
                });
            } 
            richTextBox1.Text += "ReadLockCard result:" + processList.Count;
        }

        private void Button4_Click(object sender, EventArgs e)
        {
            string mac = GetMacAddress();
            richTextBox1.Text += mac + "\n";
        }

        /// <summary>
        /// Walks the adapters in order and stops at the first whose description is "en0" or whose
        /// physical address is non-empty. It then inserts a hyphen after every second character, so
        /// "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E". The method returns "" when no adapter has an
        /// address.
        /// </summary>
        public string GetMacAddress()
        {
            string mac = "";
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.Description == "en0")
                {
                    mac = adapter.GetPhysicalAddress().ToString();
                    break;
                }
                mac = adapter.GetPhysicalAddress().ToString();
                if (mac != "")
                    break;
            }
            string result = "";
            int i = 0;
            foreach (var item in mac)
            {
                result += item;
                i++;
                // The i < mac.Length check keeps a hyphen from being added after the last pair.
                if (i % 2 == 0 && i < mac.Length)
                {
                    result += "-";
                }
            }

            return result;

        }
        /// <summary>
        /// The components container is disposed only on explicit disposal, not when called from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(12, 39);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(344, 72);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.TextChanged += new System.EventHandler(this.RichTextBox1_TextChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(399, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(70, 21);
            this.button1.TabIndex = 2;
            this.button1.Text = "发送心跳";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(399, 39);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(70, 21);
            this.button2.TabIndex = 3;
            this.button2.Text = "发卡";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(399, 92);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(70, 21);
            this.button3.TabIndex = 4;
            this.button3.Text = "查看进程";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.Button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(399, 65);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(70, 21);
            this.button4.TabIndex = 6;
            this.button4.Text = "获取MAC地址";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.Button4_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 194);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.richTextBox1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
