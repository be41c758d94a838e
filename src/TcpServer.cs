/*
 * Game server that gathers GlobalInfo.nPlayer clients and then relays their messages. run starts
 * the TCP listener and two threads. udplisten broadcasts the value 1234 on UDP port 1234 so
 * clients can find the server. listenThread accepts clients, gives them ids 1, 2, 3 in connection
 * order and records each socket and Player. Once enough clients have joined, created stops both
 * loops; listenThread then sends the ready signal and the start data, and starts one TransferData
 * thread per client. Each such thread forwards every frame to the other clients and, after a round
 * of type 4 messages, deals cards with a type 5 message.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using Utility;

namespace GameDemo
{
    public class TcpServer
    {
        public static TcpServer instance = null;
        /// <summary>
        /// Maps player id to that client's Socket; playerlist maps the same ids to Player records.
        /// </summary>
        public Hashtable clientlist; //源数据
        public Hashtable playerlist;

        public TcpListener listener = null;
        private bool created;
        /// <summary>
        /// thdlock guards created, which ends the broadcast and accept loops. sendlock keeps whole
        /// frames from different relay threads from interleaving on a socket, and it also guards
        /// cardMarkCount.
        /// </summary>
        private object thdlock;
        public object clientlock;
        private object sendlock;
        private bool bclose;
        /// <summary>
        /// Counts type 4 messages relayed since the last deal; it returns to 0 when the deal is
        /// sent.
        /// </summary>
        private int cardMarkCount = 0;   //本回合已转发的第三步消息（类型4）数
       

        public static TcpServer getInstance()
        {
            if (instance == null)
            {
                // Listens on all interfaces on port 12345, the port the client connects to.
                instance = new TcpServer("0.0.0.0", 12345);
            }
            return instance;
        }
        private int  serverNumber = 0;
        public int ServerNunber
        {
            get { return serverNumber; }
            set { serverNumber = value; }
        }

        private Thread listenThd = null;
        private bool bindAddress = false;
        private bool isListening = true;  //这个线程一直执行，当此值为false时结束这个线程
        public TcpServer()
        { }

        //构造函数，初始化listener，clientlist变量
        public TcpServer(string address, Int32 port)
            : this()
        {
            try
            {
                created = false;
                thdlock = new object();
                clientlock = new object();
                sendlock = new object();
                clientlist = new Hashtable();
                playerlist = new Hashtable();
                bclose = false;
                IPAddress ipaddress = IPAddress.Parse(address);
                listener = new TcpListener(ipaddress, port);
            }
            catch (Exception)
            {
                // If the address does not parse or the listener cannot be built, the exception is
                // swallowed and listener stays null.
                bindAddress = false;
            }
        }

        //服务器开始工作
        public void run()
        {
            //1.建立监听套接字
            listener.Start();
            //2.建立监听线程
            Thread listenThd = new Thread(new ThreadStart(listenThread));
            if (listenThd != null)
            {
                //启动线程
                listenThd.Start();
            }
            //开启udp广播线程
            Thread udpThread = new Thread(new ThreadStart(udplisten));
            udpThread.Start();
        }

        //定时向网段里的所有用户发送自己的ip地址，长度为四位的整形变量其值为1234
        public void udplisten()
        {
            //广播的目标地址由环境变量GAMEDEMO_BROADCAST_ADDRESS给出（在同一台机器上为127.0.0.1）
            string address = Environment.GetEnvironmentVariable("GAMEDEMO_BROADCAST_ADDRESS");
            // If the environment variable is not set, a fixed default broadcast address is used.
            IPEndPoint ip = new IPEndPoint(IPAddress.Parse(address ?? "203.0.113.255"), 1234);
            UdpClient uc = new UdpClient();
            byte[] buffer = ByteUtil.int32Tobytes(1234);
            // Sends one 4-byte datagram about every 100 ms until the server closes or all players
            // have joined.
            while (!bclose)
            {
                lock (thdlock)
                {
                    if (!created)
                    {
                        uc.Send(buffer, 4, ip);
                        Thread.Sleep(100);
                    }
                    else
                        break;
                }
            }
            uc.Close();
        }

        public void CloseServer()
        {
            try
            {
                if (listener != null)
                {
                    // Both flags stop the loops in listenThread, udplisten and TransferData at
                    // their next check; Stop closes the listening socket.
                    isListening = false;
                    bclose = true;
                    listener.Stop();
                }
            }
            catch (Exception)
            {
            }
        }

        //检测是否有客户端连接，有则将SOCKET对象添加到hashtable中，并响应该客户端的编号。连接数目>=3后，开启数据转发线程
        private void listenThread()
        {
            // Polls Pending every 100 ms instead of blocking in AcceptSocket, so the loop can
            // notice created, isListening and bclose.
            while (isListening && !bclose)
            {
                lock (thdlock)
                {
                    if (created)
                        break;
                }

                try
                {
                    if (listener.Pending())
                    {
                        Socket connclient = null;
                        try
                        {
                            connclient = listener.AcceptSocket();
                            byte[] connInfo = new byte[100];
                            // The client's first message is its framed name, so the name starts
                            // after the 4-byte length prefix.
                            int length = connclient.Receive(connInfo);
                            string name = ByteUtil.bytes2string(connInfo, 4, length);

                            // The reply is itself a frame: length 4, then the id clientlist.Count
                            // + 1, which is 1 for the first client. The same expression numbers
                            // the Player below.
                            connInfo = new byte[8];
                            //response the client
                            Array.Copy(ByteUtil.int32Tobytes(4), 0, connInfo, 0, 4);
                            Array.Copy(ByteUtil.int32Tobytes(clientlist.Count + 1), 0, connInfo, 4, 4);
                            connclient.Send(connInfo);
                            //将socket保存
                            lock (clientlock)
                            {
                                Player newPlayer = new Player();
                                newPlayer.id = clientlist.Count + 1;
                                newPlayer.name = name;
                                playerlist.Add(newPlayer.id, newPlayer);
                                clientlist.Add(newPlayer.id, connclient);

                                


                                lock (thdlock)
                                {
                                    // Reaching nPlayer clients sets created, which ends this loop
                                    // and the UDP broadcast.
                                    if (clientlist.Count >= GlobalInfo.nPlayer)
                                        created = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // A client whose handshake throws is closed, and the loop goes on
                            // accepting others.
                            if (connclient != null)
                                connclient.Close();
                        }
                    }
                }
                catch (Exception)
                {

                }
                Thread.Sleep(100);
            }
            //相应客户端登陆信息
            SendReadyMessage();
            // The pause gives clients time to handle the ready signal before the framed start data
            // follows.
            Thread.Sleep(1000);//等待连接消息的发送
            SendPlayerMessage();
            DataDispatcher();
        }

        //向所有客户端发送准备就绪信息
        private void SendReadyMessage()
        {
            Hashtable cl = Hashtable.Synchronized(clientlist);
            IDictionaryEnumerator enumerator1 = cl.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                Socket socketclient = (Socket)enumerator1.Value;
                try
                {
                    // The ready signal is a bare 4-byte value 1 with no length prefix, matching
                    // the client's raw 4-byte read.
                    byte[] buf = ByteUtil.int32Tobytes(1);
                    socketclient.Send(buf);
                }
                catch (Exception) { }
            }
        }

        private void SendPlayerMessage()
        {
            // Type byte 1, then one 26-byte record per player: id, 18 card bytes from
            // InitGameData.GetCard, and the district. The buffer holds three records; player 2
            // sits at offsets 27, 31 and 49.
            byte[] buffer = new byte[79];//1+(4+18+4)*3

            buffer[0] = 1;
            for (int i = 1; i <= GlobalInfo.nPlayer; i++)
            {
                byte[] cardbytes = InitGameData.GetCard(i);
                Array.Copy(ByteUtil.int32Tobytes(i), 0, buffer, (i - 1) * 26 + 1, 4);
                Array.Copy(cardbytes, 0, buffer, (i - 1) * 26 + 5, 18);
                Array.Copy(ByteUtil.int32Tobytes(InitGameData.GetDistrict(i)), 0, buffer, (i - 1) * 26 + 23, 4);
            }

            lock (sendlock)
            {
                Hashtable cl = Hashtable.Synchronized(clientlist);
                IDictionaryEnumerator enumerator1 = cl.GetEnumerator();
                while (enumerator1.MoveNext())
                {
                    Socket socketclient = (Socket)enumerator1.Value;
                    try
                    {
                        SendMessge(buffer, socketclient);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        //向所有客户端发牌：类型5，然后每个玩家每种卡牌的数量（3*9个int32）
        private void SendDistributeCardMessage()
        {
            // Type 5, then 27 int32 values of 2, for three players by nine types. This is the
            // layout DistributeCard.SetRecvData reads.
            byte[] buffer = new byte[1 + 3 * 9 * 4];
            buffer[0] = 5;
            for (int i = 0; i < 3 * 9; i++)
                Array.Copy(ByteUtil.int32Tobytes(2), 0, buffer, 1 + i * 4, 4);

            Hashtable cl = Hashtable.Synchronized(clientlist);
            IDictionaryEnumerator enumerator1 = cl.GetEnumerator();
            // This is called only from TransferData while sendlock is held, so it does not take
            // the lock itself.
            while (enumerator1.MoveNext())
                SendMessge(buffer, (Socket)enumerator1.Value);
        }

        /// <summary>
        /// Wraps the payload in a 4-byte length frame and sends it in one call; any exception gives
        /// false.
        /// </summary>
        public bool SendMessge(byte[] buffer, Socket socket)
        {
            try
            {
                Int32 length = buffer.Length;
                byte[] lengthBuffer = ByteUtil.int32Tobytes(length);

                byte[] newbuffer = new byte[4 + length];
                Array.Copy(lengthBuffer, 0, newbuffer, 0, 4);
                Array.Copy(buffer, 0, newbuffer, 4, length);
                socket.Send(newbuffer);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        //为每一个连接的人创建一个发送数据线程
        private void DataDispatcher()
        {
            Hashtable cl = Hashtable.Synchronized(clientlist);
            IDictionaryEnumerator enumerator1 = cl.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                Socket socketclient = (Socket)enumerator1.Value;
                // One thread per client, each blocking on that client's socket.
                Thread DataThd = new Thread(new ParameterizedThreadStart(TransferData));
                DataThd.Start(socketclient);
            }
        }

        private void TransferData(Object obj)
        {
            Socket sender = (Socket)obj;//发送者
            while (!bclose)
            {

                try
                {
                    byte[] lengthBuffer = new byte[4];
                    // Reads exactly four bytes; a closed connection or a negative length ends the
                    // loop and closes this socket.
                    if (!ReceiveExact(sender, lengthBuffer))
                        break;
                    Int32 length = ByteUtil.bytesToint32(lengthBuffer);
                    if (length < 0)
                        break;

                    byte[] buffer = ReceivePayload(sender, length);
                    if (buffer == null)
                        break;

                    // The frame is rebuilt from the received prefix and payload and forwarded
                    // unchanged to every client except the sender.
                    byte[] newbuffer = new byte[4 + length];
                    Array.Copy(lengthBuffer, 0, newbuffer, 0, 4);
                    Array.Copy(buffer, 0, newbuffer, 4, length);
                    lock (sendlock)
                    {
                        Hashtable cl = Hashtable.Synchronized(clientlist);
                        IDictionaryEnumerator enumerator1 = cl.GetEnumerator();

                        while (enumerator1.MoveNext())
                        {
                            Socket recvSocket = (Socket)enumerator1.Value;//收到了数据的人
                            try
                            {
                                if (recvSocket != sender)
                                    recvSocket.Send(newbuffer);
                            }
                            catch (Exception) { }
                        }
                        //每个玩家的第三步消息都转发后，开始发牌
                        if (length > 0 && buffer[0] == 4 && ++cardMarkCount == clientlist.Count)
                        {
                            // Because of the && order, only non-empty type 4 messages raise the
                            // counter. When it reaches the client count (the third message with
                            // three clients), it resets and the deal goes to every client.
                            cardMarkCount = 0;
                            SendDistributeCardMessage();
                        }
                    }
                }
                catch (Exception) { break; }
            }
            //连接断开或出错后关闭该socket
            sender.Close();
        }

        /// <summary>
        /// Fills the whole buffer across as many Receive calls as needed, and returns false if the
        /// peer closes first.
        /// </summary>
        private static bool ReceiveExact(Socket socket, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
                if (read <= 0)
                    return false;
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// The same chunked read as the client: at most 8192 bytes per call, null if the connection
        /// closes before length bytes arrive, and an empty array for length 0.
        /// </summary>
        private static byte[] ReceivePayload(Socket socket, int length)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] chunk = new byte[8192];
                int remaining = length;
                while (remaining > 0)
                {
                    int read = socket.Receive(chunk, Math.Min(chunk.Length, remaining), SocketFlags.None);
                    if (read <= 0)
                        return null;
                    stream.Write(chunk, 0, read);
                    remaining -= read;
                }
                return stream.ToArray();
            }
        }
    }
}
