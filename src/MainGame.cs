/*
 * Runs one match: each frame it polls the network until the initial per-player message arrives,
 * then creates a GameFlow and hands updating to it, while the shared map and operating board are
 * updated and drawn every frame either way. RecvData fills the local player and the other entries
 * of GlobalInfo.playerList from that message. TradeInfo packs a trade offer into a flat run of
 * 32-bit integers and reads it back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Text;
using Utility;


namespace GameDemo
{
    class MainGame
    {
        public Game1 parentGame;
        /// <summary>
        /// 游戏流程
        /// </summary>
        private GameFlow gameFlow;
        /* 引用资源 */
        readonly Map map = GlobalInfo.map;
        readonly ContentManager content = GlobalInfo.content;
        readonly OperatingBoard operatingBoard = GlobalInfo.operatingBoard;

        /* 标记 */
        /// <summary>
        /// 收到所有玩家的信息，开始游戏中的各步骤
        /// </summary>
        bool bRecvAllPlayerInfo = false;


        public MainGame(Game1 parentGame)
        {
            this.parentGame = parentGame;
            gameFlow = null;
        }

        /// <summary>
        /// gameFlow stays null until RecvData succeeds, so this flag guards every use of it here
        /// and in Draw.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (!bRecvAllPlayerInfo)
                RecvData();
            else
                gameFlow.Update(gameTime);

            map.Update(gameTime);
            operatingBoard.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            map.Draw(gameTime, spriteBatch);
            operatingBoard.Draw(gameTime, spriteBatch);
            if (bRecvAllPlayerInfo)
                gameFlow.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// 接受玩家数据  初始化该玩家的对象 ： 玩家信息
        /// </summary>
        private void RecvData()
        {
            byte[] bytes = GlobalInfo.client.ReceiveMessge();
            // A valid message is one type byte followed, per player, by a 4-byte ID, 18 bytes of
            // card pairs and a 4-byte land ID, so 3 players need at least 1 + 3*26 = 79 bytes.
            // Shorter or missing data is ignored and polled again next frame.
            if (bytes == null || bytes.Length < 1 + GlobalInfo.nPlayer * (4 + 18 + 4))
                return;

            int nIndex = 0;
            if (bytes[nIndex] != 1) // 消息类型：各个玩家的初始化信息
                return;

            //设置三个玩家的信息，根据服务器发送的来
            nIndex++;
            int playerID;
            int nOtherPlayerIndex = 0;  //其他玩家的数据在gameInfo数组中的下标
            for (int i = 0; i < GlobalInfo.nPlayer; i++)
            {
                playerID = ByteUtil.bytesToint32(bytes, nIndex);
                nIndex += 4;
                Player player ;
                // The local player keeps its own object, and each other ID is written into the
                // next playerList entry starting at index 1, in the order the IDs arrive.
                if (playerID == GlobalInfo.player.id)
                    player = GlobalInfo.player;
                else
                {
                    player = (Player)GlobalInfo.playerList[++nOtherPlayerIndex];
                    player.id = playerID;
                }
                //卡片数量
                for (int j = 0; j < 18; j += 2)
                {
                    // The 18 bytes are nine (card type, count) pairs, and a pair whose type is
                    // beyond CardNum's length is skipped rather than written.
                    int cardType = bytes[nIndex + j];
                    if (cardType < player.CardNum.Length)
                        player.CardNum[cardType] = bytes[nIndex + j + 1];
                }
                nIndex += 18;

                //土地：收到土地信息，并设置土地信息
                player.ownLandIdArray[0] = ByteUtil.bytesToint32(bytes, nIndex);
                nIndex += 4;
            }

            // The flag is set and GameFlow started only after the whole loop, so the flow never
            // sees half-filled players.
            bRecvAllPlayerInfo = true;
            gameFlow = new GameFlow(this);
            gameFlow.Start();
        }

        private bool IsRecvAllData()
        {
            return true;
        }
    }
	
	
	public class TradeInfo
    {
        public int nID;
        public int[] nCard;
        public int nGiveCardCnt;
        public int nWantCardCnt;

        /// <summary>
        /// Layout is nID, each nCard entry, nGiveCardCnt, then nWantCardCnt, each as 4 bytes in
        /// BitConverter's machine byte order; with six cards that is 4*(3+6)=36 bytes.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[4 * (3 + nCard.Length)];
            int nIndex = 0;
            byte[] t = BitConverter.GetBytes(nID);
            Array.Copy(t, 0, bytes, nIndex, t.Length);
            nIndex +=  t.Length;
            foreach (int n in nCard)
            {
                t = BitConverter.GetBytes(n);
                Array.Copy(t, 0, bytes, nIndex, t.Length);
                nIndex += t.Length;
            }
            t = BitConverter.GetBytes(nGiveCardCnt);
            Array.Copy(t, 0, bytes, nIndex, t.Length);
            nIndex += t.Length;
            t = BitConverter.GetBytes(nWantCardCnt);
            Array.Copy(t, 0, bytes, nIndex, t.Length);
            nIndex += t.Length;
            return bytes;
        }
        /// <summary>
        /// Reads the same layout GetBytes writes. nCard must already be allocated with the sender's
        /// length, because its length decides how many entries are read.
        /// </summary>
        public void SetBytes(byte[] bytes, int startIndex)
        {
            nID = BitConverter.ToInt32(bytes, startIndex);
            startIndex += sizeof(Int32);
            for (int i = 0; i < nCard.Length; i++)
            {
                nCard[i] = BitConverter.ToInt32(bytes, startIndex);
                startIndex += sizeof(Int32);
            }
            nGiveCardCnt = BitConverter.ToInt32(bytes, startIndex);
            startIndex += sizeof(Int32);
            nWantCardCnt = BitConverter.ToInt32(bytes, startIndex);
        }
    }
}
