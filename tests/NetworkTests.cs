/*
 * Tests the program's TCP server and client on the local machine. HostThreePlayers starts a fresh
 * server and joins three clients, WaitForReady polls the static Game1.isLogined flag, Receive
 * filters messages by their first byte, and Close stops the clients before the server. The checks
 * cover id assignment, the player-data message, a join with nothing listening, and the server
 * search.
 */
using System;
using System.Threading;
using GameDemo;
using Utility;
using Xunit;

namespace GameDemo.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Starts the program's server and joins three clients to it, as three copies would.
        /// </summary>
        internal static CTcpClient[] HostThreePlayers(out int[] ids)
        {
            // Reset so WaitForReady waits for this game's ready message and not a flag left by an
            // earlier test.
            Game1.isLogined = false;
            TcpServer.instance = null;
            TcpServer.getInstance().run();
            CTcpClient[] clients = new CTcpClient[3];
            ids = new int[3];
            for (int i = 0; i < 3; i++)
            {
                // ConnectToServer leaves the id it was given in GlobalInfo.player, which is read
                // just below, so each client needs its own Player.
                GlobalInfo.player = new Player();
                GlobalInfo.player.name = "Player" + i;
                clients[i] = new CTcpClient();
                Assert.True(clients[i].ConnectToServer(CTcpClient.GetIP()));
                ids[i] = GlobalInfo.player.id;
            }
            WaitForReady();
            return clients;
        }

        /// <summary>
        /// Waits for the ready message, which sets Game1.isLogined; the other clients' ready
        /// messages come at the same moment.
        /// </summary>
        internal static void WaitForReady()
        {
            // At most 50 sleeps of 100 ms, five seconds in all.
            for (int i = 0; i < 50 && !Game1.isLogined; i++)
                Thread.Sleep(100);
            Assert.True(Game1.isLogined);
            Thread.Sleep(300);
        }

        internal static void Close(CTcpClient[] clients)
        {
            foreach (CTcpClient client in clients)
                client.stopSocket();
            TcpServer.instance.CloseServer();
        }

        internal static byte[] Receive(CTcpClient client, byte type)
        {
            // Messages of other types are read and dropped until one of the wanted type arrives;
            // the result is null after ten seconds.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < end)
            {
                byte[] bytes = client.ReceiveMessge();
                if (bytes != null && bytes[0] == type)
                    return bytes;
            }
            return null;
        }

        [Fact]
        public void ThreeJoinedPlayersGetIdsTheReadyMessageAndThePlayerData()
        {
            int[] ids;
            CTcpClient[] clients = HostThreePlayers(out ids);
            try
            {
                Assert.Equal(new int[] { 1, 2, 3 }, ids);

                foreach (CTcpClient client in clients)
                {
                    byte[] bytes = Receive(client, 1);
                    Assert.NotNull(bytes);
                    // One type byte plus three 26-byte records: a 4-byte id, nine pairs of card
                    // type and count, and a 4-byte land, so 1 + 3 × 26 = 79.
                    Assert.Equal(79, bytes.Length);
                    for (int i = 0; i < 3; i++)
                    {
                        Assert.Equal(i + 1, ByteUtil.bytesToint32(bytes, 1 + i * 26));
                        // Card types 3 to 5 are dealt two, the others four; land 12 / id - 1.
                        byte[] hand = new byte[18];
                        Array.Copy(bytes, 5 + i * 26, hand, 0, 18);
                        Assert.Equal(new byte[] { 0, 4, 1, 4, 2, 4, 3, 2, 4, 2, 5, 2, 6, 4, 7, 4, 8, 4 }, hand);
                        // For ids 1, 2 and 3 this gives lands 11, 5 and 3.
                        Assert.Equal(12 / (i + 1) - 1, ByteUtil.bytesToint32(bytes, 23 + i * 26));
                    }
                }
            }
            finally
            {
                Close(clients);
            }
        }

        [Fact]
        public void JoinWithNoServerFails()
        {
            GlobalInfo.player = new Player();
            GlobalInfo.player.name = "Alone";
            // Tests run one at a time and the others close their servers, so nothing listens here
            // and the connect must report failure rather than throw.
            Assert.False(new CTcpClient().ConnectToServer(CTcpClient.GetIP()));
        }

        [Fact]
        public void SearchServerFindsAWaitingHost()
        {
            // The search goes to the loopback address, so the reply and the returned address are
            // 127.0.0.1.
            Environment.SetEnvironmentVariable("GAMEDEMO_BROADCAST_ADDRESS", "127.0.0.1");
            TcpServer.instance = null;
            TcpServer server = TcpServer.getInstance();
            server.run();
            try
            {
                // A second search finds it too: the first one has let go of the port.
                CTcpClient client = new CTcpClient();
                Assert.Equal("127.0.0.1", client.SearchServer());
                Assert.Equal("127.0.0.1", client.SearchServer());
            }
            finally
            {
                server.CloseServer();
            }
        }
    }
}
