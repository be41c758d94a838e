/*
 * Client side of the game's TCP link. SearchServer waits for one UDP broadcast to learn the server
 * address. ConnectToServer connects on port 12345, sends the player name, reads back the assigned
 * id, then starts a thread that waits for the server's ready signal and sets Game1.isLogined.
 * Framed traffic is a 4-byte length prefix from ByteUtil followed by the payload; SendMessge
 * builds that frame and ReceiveMessge parses it through ReceivePayload. One shared TcpClient backs
 * every call.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Utility;

namespace GameDemo
{
    public class CTcpClient
    {
        private TcpClient client = null;
        private static CTcpClient instance = null;

        public CTcpClient()
        {
            client = new TcpClient();
        }

        public static CTcpClient getInstance()
        {
            if (instance == null)
            {
                instance =new CTcpClient();
            }
            return instance;
        }

        public static String GetIP()
        {
            return "127.0.0.1";
        }
        //搜索广播网段上的服务器IP
        public string SearchServer()
        {
            try
            {
                // Binds UDP port 1234 and blocks until one datagram arrives. The sender's address
                // is returned only if the payload decodes to 1234, the value the server
                // broadcasts; any other payload or socket error yields null.
                using (UdpClient udpc = new UdpClient(1234))
                {
                    IPEndPoint ip = new IPEndPoint(IPAddress.Any, 0);
                    byte[] ipbyte = udpc.Receive(ref ip);
                    Int32 num = ByteUtil.bytesToint32(ipbyte);
                    if (num == 1234)
                        return ip.Address.ToString();
                    else
                        return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        //连接到服务器，此方法返回后会一直等待服务器发送一个“准备就绪”的数据报
        public bool ConnectToServer(string address)
        {
            try
            {
                IPAddress ipaddress = IPAddress.Parse(address);
                client.Connect(ipaddress, 12345);
                // The timeout is in milliseconds, about 16.7 minutes, so the blocking wait for the
                // id reply does not give up early; ReceiveReadyMsg later shortens it.
                client.ReceiveTimeout = 1000000;
                byte[] buffer = ByteUtil.string2bytes(GlobalInfo.player.name);
                SendMessge(buffer);
                // The server answers with a framed 4-byte id, which becomes the local player's id.
                byte[] id = ReceiveMessge();
                GlobalInfo.player.id = ByteUtil.bytesToint32(id);

                System.Threading.Thread recvReadyMsg = new System.Threading.Thread(new System.Threading.ThreadStart(ReceiveReadyMsg));

                recvReadyMsg.Start();

               
                return true;


            }
            catch (Exception)
            {
                
                return false;
            }
        }

        public void stopSocket()
        {
            try
            {
                if (client != null)
                    client.Close();
            }
            catch (Exception)
            { }
        }

        //由此线程等待准备就绪信息
        public void ReceiveReadyMsg()
        {
            try
            {
                // The ready signal is four raw bytes with no length prefix, so it is read straight
                // from the socket instead of through ReceiveMessge. After it arrives the receive
                // timeout drops to 10 ms.
                byte[] buffer = new byte[4];
                client.Client.Receive(buffer);
                Game1.isLogined = true;
                client.Client.ReceiveTimeout = 10;
            }
            catch (Exception)
            {

            }
        }

        public byte[] ReceiveMessge()
        {
            try
            {
                // A zero length is allowed and yields an empty array; a negative length, a short
                // read or any socket error returns null.
                byte[] lengthBuffer = ReceivePayload(4);

                if (lengthBuffer == null)
                    throw new ApplicationException("接收数据包长度有误");

                int length = ByteUtil.bytesToint32(lengthBuffer);
                if (length < 0)
                    throw new ApplicationException("接收数据包长度有误");

                byte[] buffer = ReceivePayload(length);
                if (buffer == null)
                    throw new ApplicationException("接收数据包内容有误");

                return buffer;
            }
            catch(Exception)
            {
                return null;
            }
        }

        private byte[] ReceivePayload(int length)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                byte[] chunk = new byte[8192];
                int remaining = length;
                while (remaining > 0)
                {
                    // Reads at most 8192 bytes per call and never past the frame, so 20000 bytes
                    // arrive in reads of at most 8192, 8192 and 3616. A zero return means the peer
                    // closed, which gives null.
                    int read = client.Client.Receive(chunk, Math.Min(chunk.Length, remaining), SocketFlags.None);
                    if (read <= 0)
                        return null;
                    stream.Write(chunk, 0, read);
                    remaining -= read;
                }
                return stream.ToArray();
            }
        }

        public bool SendMessge(byte[] buffer)
        {
            try
            {
                Int32 length = buffer.Length;
                byte[] lengthBuffer = ByteUtil.int32Tobytes(length);

                // Prefix and payload go out in one Send, e.g. a 5-byte name becomes a 9-byte
                // frame.
                byte[] newbuffer = new byte[4 + length];
                System.Array.Copy(lengthBuffer, 0, newbuffer, 0, 4);
                System.Array.Copy(buffer, 0, newbuffer, 4, length);

               client.Client.Send(newbuffer);
               return true;
            }
            catch (Exception )
            {
                return false;
            }
        }
    }
}
