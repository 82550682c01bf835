/*
 * Runs a minimal HTTP responder on the loopback address. It accepts one client at a time, reads a
 * single chunk of request bytes, passes them to subscribers, and writes back whatever bytes the
 * OnResponse handler supplies under a fixed 200 OK header. Start blocks in its accept loop, so it
 * has to run on its own thread; Stop, called from another thread, stops the listener, and that
 * ends the loop. The listener is built in the constructor from the port at that moment, so setting
 * Port later does not change where it listens.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace Evmenia.DranoNo.Windows.Trans
{
    class WebServer
    {
        /// <summary>
        /// Default port for the parameterless constructor; it is read only when InitServer builds
        /// the listener.
        /// </summary>
        private int port = 8080;
        TcpListener server;
        public delegate void onRequestEventHandler(TcpClient client);
        public delegate void onReceiveEventHandler(byte[] data);
        /// <summary>
        /// The handler returns the reply through the out parameter; leaving it null sends an empty
        /// body with Content-Length 0.
        /// </summary>
        public delegate void onResponseEventHandler(byte[] requestData, out byte[] responseData);
        string webServerRoot = @"c:\inetpub\wwwroot";
        /// <summary>
        /// Size of the one read done per connection; a request longer than this is cut off, since
        /// Start reads only once.
        /// </summary>
        int readBufferSize = 4096;

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        public string WebServerRoot
        {
            get { return webServerRoot; }
            set { webServerRoot = value; }
        }

        public int ReadBufferSize
        {
            get { return readBufferSize; }
            set { readBufferSize = value; }
        }

        public event onRequestEventHandler OnRequest;
        public event onReceiveEventHandler OnReceive;
        public event onResponseEventHandler OnResponse;


        public WebServer()
        {
            InitServer();
        }

        public WebServer(int port)
        {
            this.Port = port;
            InitServer();
        }

        private void InitServer()
        {
            IPAddress localAddr = IPAddress.Parse("127.0.0.1");
            server = new TcpListener(localAddr, port);
        }

        /// <summary>
        /// The blank line after Content-Length ends the header, and the length must equal the
        /// body's byte count; for a 12-byte reply it writes "Content-Length: 12". The type is
        /// always text/html, whatever the body holds.
        /// </summary>
        private void SendResponseHeader(int totalBytes, NetworkStream stream)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("HTTP/1.1 200 OK\r\n");
            sb.Append("Server: example-host\r\n");
            sb.Append("Content-Type: text/html\r\n");
            sb.Append("Accept-Ranges: bytes\r\n");
            sb.AppendFormat("Content-Length: {0}\r\n\r\n", totalBytes); //这里最后要加上两组回车换行(\r\n)做为数据头部结束标识符.

            byte[] buffer = Encoding.ASCII.GetBytes(sb.ToString());

            stream.Write(buffer, 0, buffer.Length);

            Utility.WriteLine("Total Bytes : " + totalBytes.ToString());
        }

        /// <summary>
        /// Encoding.ASCII turns each non-ASCII character into '?', so only ASCII text arrives
        /// intact.
        /// </summary>
        private void SendResponseBody(string sData, NetworkStream stream)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(sData);
            stream.Write(buffer, 0, buffer.Length); //发送数据到客户端
        }

        /// <summary>
        /// The loop checks this only between connections, so a blocked accept is ended by the
        /// listener stopping, not by the flag itself.
        /// </summary>
        bool stop = false;//标记是否需要停掉服务

        public void Start()
        {
            try
            {
                server.Start(); //启动服务
                stop = false;
            }
            catch (Exception ex)
            {
                Utility.WriteLine("兼听端口时发生错误 :" + ex.ToString());
                return;
            }
            //这个方法中开了一个死循环来监听数据,这样的话这个方法要在一个新的线程中调用.


            Utility.WriteLine("Web Server Running...");

            while (!stop)
            {
                Console.Write("Waiting for a connection... "); //等待客户建立连接

                TcpClient client;
                try
                {
                    // Blocks until a client connects; once Stop closes the listener this throws
                    // SocketException, and the break ends Start.
                    client = server.AcceptTcpClient(); //取得已经连接到服务器的客户端
                }
                catch (SocketException ex)
                {
                    Utility.WriteLine("Accept ended: " + ex.Message);
                    break;
                }
                Utility.WriteLine("Connected!");
                // OnRequest gets the client before anything is read, so a handler must leave it
                // open for the read and write that follow.
                if (OnRequest != null)
                {
                    OnRequest(client);
                }

                // Read and write failures end up in the IOException catch, and the finally closes
                // the client in every case so the loop can take the next connection.
                try
                {
                //获取到网络数据流
                NetworkStream stream = client.GetStream();

                int readLength;
                byte[] readBuffer = new byte[ReadBufferSize];
                List<byte> requestData = new List<byte>();
                // The break makes this body run at most once; if the client sends nothing,
                // requestData stays empty and OnResponse still gets an empty array.
                while ((readLength = stream.Read(readBuffer, 0, readBuffer.Length)) > 0)
                {
                    byte[] receiveData = OffetByteArray(readBuffer, 0, readLength);
                    if (OnReceive != null)
                    {
                        OnReceive(receiveData);
                    }
                    requestData.AddRange(receiveData);
                    break; //这里只读一次
                }

                byte[] responseData = null;
                if (OnResponse != null)
                {
                    OnResponse(requestData.ToArray(), out responseData);
                }
                // The header goes out before the body, and its length is 0 when there is no
                // handler or the handler left responseData null.
                this.SendResponseHeader(responseData == null ? 0 : responseData.Length, stream); //发送响应头部信息

                if (responseData != null)
                {
                    stream.Write(responseData, 0, responseData.Length);
                }

                }
                catch (IOException ex)
                {
                    Utility.WriteLine("Connection error: " + ex.Message);
                }
                finally
                {
                //停掉客户端连接
                client.Close();
                }
            }
        }

        /// <summary>
        /// A second call returns at once; if the listener's Stop throws, the flag stays false and
        /// the message is only logged.
        /// </summary>
        public void Stop()
        {
            if (stop)
            {
                return;
            }

            try
            {
                server.Stop(); //停止服务
                stop = true;
            }
            catch (Exception ex)
            {
                Utility.WriteLine("无法停止服务:" + ex.ToString());
                return;
            }


            Utility.WriteLine("Web Server Stop.");
        }

        /// <summary>
        /// 拷贝字节数据到新的数组
        /// </summary>
        /// <param name="readBuffer">原始数据</param>
        /// <param name="p">拷贝起始位置</param>
        /// <param name="count">拷贝字节数</param>
        /// <returns>数据副本</returns>
        private byte[] OffetByteArray(byte[] readBuffer, int p, int count)
        {
            //请求数据接受
            byte[] newBuffer = new byte[count];
            // The bound keeps reads inside the source array; any bytes past its end stay zero. For
            // p 0 and count 100 on a 4096-byte buffer, it copies bytes 0 to 99.
            for (int i = 0; i < count && p + i < readBuffer.Length; i++)
            {
                newBuffer[i] = readBuffer[p + i];
            }
            return newBuffer;
        }
    }
}
