/*
 * Runs the end-of-turn phase. Each Update first checks whether the game is over; if not, it waits
 * for a type-5 message from the server, passes its body to a DistributeCard, and lets that run
 * until it reports its own end. The game is over when all 30 districts have an owner, and the
 * player owning the most land is then the winner. AllEnd then becomes true and Draw stops showing
 * the card distribution. EndDraw shows the winner's name over a wait image.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    class Step4
    {
        private GameFlow gameFlow;
        private DistributeCard distributeCard;
        private Texture2D endTexture;
        private SpriteFont font;

        private bool bRecvData = false;

        private bool bEnd = true;
        public bool IsEnd
        {
            get
            {
                return bEnd;
            }
            set
            {
                bEnd = value;
                // IsEnd is mirrored into the DistributeCard, and starting a round (false) also
                // makes Update wait for a fresh message.
                distributeCard.IsEnd = value;
                if (!bEnd)
                    bRecvData = false;
            }
        }

        private bool allEnd = false;
        public bool AllEnd
        {
            get
            {
                return allEnd;
            }
            set
            {
                allEnd = value;
            }
        }

        /// <summary>
        /// Stays -1 while no winner is chosen; any value of 0 or more is an index into
        /// GlobalInfo.playerList.
        /// </summary>
        private int winerNum;
        private Vector2 position = new Vector2(30, 50);
        private String winStringShow;



        public Step4(GameFlow gameFlow)
        {
            this.winerNum = -1;

            font = GlobalInfo.content.Load<SpriteFont>("SpriteFont1");
            endTexture = GlobalInfo.content.Load<Texture2D>("wait");

            this.gameFlow = gameFlow;
            distributeCard = new DistributeCard(gameFlow);

        }

        public void Update(GameTime gameTime)
        {
            isGameEnd();

            if (winerNum == -1)
            {
                if (!bRecvData)
                {
                    RecvData();
                }
                else
                {
                    if (distributeCard.IsEnd)
                        bEnd = true;
                    else
                        distributeCard.Update(gameTime);
                }
            }
            else
            {
                allEnd = true;
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (allEnd)
                return;

            distributeCard.Draw(gameTime, spriteBatch);
        }

        private void RecvData()
        {
            byte[] bytes = GlobalInfo.client.ReceiveMessge();
            if (bytes == null)
                return;

            int nIndex = 0;
            // Messages of other types are dropped and polled again next frame, and the payload
            // from index 1 on is handed to DistributeCard.
            if (bytes[nIndex] != 5)
                return;

            //设置当前用户消息类型：设置当前用户手中的卡牌总数
            nIndex++;

            //得到服务器分发的GameInfo.CardCount张卡牌，并显示在桌面上
            distributeCard.SetRecvData(bytes, nIndex);

            //收到数据置为真
            bRecvData = true;
        }

        private void isGameEnd()
        {
            if (winerNum >= 0)
                return;

            //是否都成为土地的拥有者
            for (int i = 0; i < 30; i++)
                if (GlobalInfo.districts[i].ownerID == -1)
                    return;
            // Ties keep the earlier player because the comparison is strict: owning 4, 6 and 6
            // lands makes index 1 the winner.
            int max = 0;
            for (int player = 0; player < GlobalInfo.playerList.Count; player++)
            {
                Player p = (Player)GlobalInfo.playerList[player];
                if (p.ownLandNum > max)
                {
                    max = p.ownLandNum;
                    winerNum = player;
                }
            }
            winStringShow = ((Player)GlobalInfo.playerList[winerNum]).name + " win!";
        }

        public void EndDraw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(endTexture, position, new Rectangle(0, 0, endTexture.Width, endTexture.Height), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            // The text's top-left corner is placed at the image's centre, not centred on it.
            spriteBatch.DrawString(font, winStringShow, position + new Vector2(endTexture.Width / 2, endTexture.Height / 2), Color.Black);
        }
    }
}
