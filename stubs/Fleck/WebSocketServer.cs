// Stand-in for the Fleck websocket server library (not served by the package registry): the members
// PMSPlus uses, RFC 6455 text frames over a TcpListener, one thread a connection. An exception from
// OnMessage closes only that connection, with status 1011 (internal error).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Fleck
{
    public interface IWebSocketConnectionInfo
    {
        string Path { get; }
    }

    public interface IWebSocketConnection
    {
        Action<string> OnMessage { get; set; }
        IWebSocketConnectionInfo ConnectionInfo { get; }
        void Send(string message);
    }

    public class WebSocketServer
    {
        private readonly Uri location;

        public WebSocketServer(string location)
        {
            this.location = new Uri(location);
        }

        /// <summary>Listens on the location's address and port; config is called for each new connection.</summary>
        public void Start(Action<IWebSocketConnection> config)
        {
            var listener = new TcpListener(IPAddress.Parse(location.Host), location.Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => new Connection(client).Run(config)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }
    }

    internal class Connection : IWebSocketConnection, IWebSocketConnectionInfo
    {
        private readonly TcpClient client;
        private readonly Stream stream;

        public Action<string> OnMessage { get; set; } = message => { };
        public IWebSocketConnectionInfo ConnectionInfo => this;
        public string Path { get; private set; }

        public Connection(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public void Run(Action<IWebSocketConnection> config)
        {
            try
            {
                if (!Handshake()) return;
                config(this);
                var message = new MemoryStream();
                bool closing = false;
                while (true)
                {
                    int b0 = ReadByte(), b1 = ReadByte();
                    long length = b1 & 0x7F;
                    if (length == 126) length = (ReadByte() << 8) | ReadByte();
                    else if (length == 127) { length = 0; for (int i = 0; i < 8; i++) length = (length << 8) | (uint)ReadByte(); }
                    byte[] mask = (b1 & 0x80) != 0 ? ReadBytes(4) : null;
                    byte[] payload = ReadBytes((int)length);
                    for (int i = 0; mask != null && i < payload.Length; i++) payload[i] ^= mask[i % 4];
                    int opcode = b0 & 0x0F;
                    if (opcode == 8) { if (!closing) SendFrame(8, payload); return; }
                    if (opcode == 9) { SendFrame(10, payload); continue; }
                    if (closing || (opcode != 0 && opcode != 1)) continue;
                    message.Write(payload, 0, payload.Length);
                    if ((b0 & 0x80) == 0) continue;
                    try
                    {
                        OnMessage(Encoding.UTF8.GetString(message.ToArray()));
                    }
                    catch (Exception)
                    {
                        // waits for the client's close frame, then closes the connection
                        SendFrame(8, new byte[] { 1011 >> 8, 1011 & 0xFF });
                        closing = true;
                    }
                    message.SetLength(0);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>Reads the HTTP upgrade request and answers 101 with the key's accept value.</summary>
        private bool Handshake()
        {
            var header = new StringBuilder();
            while (!header.ToString().EndsWith("\r\n\r\n")) header.Append((char)ReadByte());
            string[] lines = header.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Path = lines[0].Split(' ')[1];
            string key = null;
            foreach (string line in lines)
            {
                if (line.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)) key = line.Substring(18).Trim();
            }
            if (key == null)
            {
                Write(Encoding.ASCII.GetBytes("HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\n\r\n"));
                return false;
            }
            string accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            Write(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));
            return true;
        }

        public void Send(string message)
        {
            SendFrame(1, Encoding.UTF8.GetBytes(message));
        }

        private void SendFrame(int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (payload.Length < 126) frame.WriteByte((byte)payload.Length);
            else if (payload.Length <= 0xFFFF) { frame.WriteByte(126); frame.WriteByte((byte)(payload.Length >> 8)); frame.WriteByte((byte)payload.Length); }
            else { frame.WriteByte(127); for (int i = 7; i >= 0; i--) frame.WriteByte((byte)((long)payload.Length >> (8 * i))); }
            frame.Write(payload, 0, payload.Length);
            Write(frame.ToArray());
        }

        private void Write(byte[] data)
        {
            lock (stream) stream.Write(data, 0, data.Length);
        }

        private int ReadByte()
        {
            int b = stream.ReadByte();
            if (b < 0) throw new IOException("connection closed");
            return b;
        }

        private byte[] ReadBytes(int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) throw new IOException("connection closed");
                read += n;
            }
            return data;
        }
    }
}
