/*
 * Animates dealing cards to each player, one card per player every 0.2 s. getCardList holds how
 * many cards of each of the nine types each player still has to receive; the constructor sets 2 of
 * each and SetRecvData fills it from a server message. Update moves those cards into showCardList
 * one at a time, lowest type index first, and slides the newest card from the deck to its slot.
 * Setting IsEnd to false restarts the animation, and endStatus marks players whose pile is empty.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class DistributeCard
    {
        const int nCardType = 9;

        bool bEnd = true;
        public bool IsEnd
        {
            get { return bEnd; }
            // Setting false clears the shown cards, the timer and the per-player end flags but
            // leaves getCardList untouched, so the counts must be in place before restarting.
            set
            {
                bEnd = value;
                if (!bEnd)
                {
                    time = 0;
                    endStatus = new bool[GlobalInfo.nPlayer];
                    foreach (ArrayList list in showCardList)
                        list.Clear();
                }
            }
        }
        
        GameFlow gameFlow;
        Vector2 position = new Vector2(100,100);
        Texture2D texture;
        readonly Texture2D[] texture_card = GlobalInfo.texture_card;
        SpriteFont font;

        /// <summary>
        /// Indexed [player, card type]; each value drops by one as a card of that type is dealt.
        /// </summary>
        int [,] getCardList;//发放信息,原始发牌信息

        bool[] endStatus = new bool[GlobalInfo.nPlayer];

        ArrayList[] showCardList;//发放信息的展示,展示版
        double time;
        readonly ArrayList playerList = GlobalInfo.playerList;

        Vector2 startPosition = new Vector2(650,300);//牌发放的起始位置

        public DistributeCard(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            bEnd = true;
            showCardList = new ArrayList[GlobalInfo.nPlayer];

            for (int i = 0; i < GlobalInfo.nPlayer; i++)
            {
                showCardList[i] = new ArrayList();
            }

            getCardList = new int[GlobalInfo.nPlayer,nCardType];
            InitDistributeCardNum();

            texture = GlobalInfo.content.Load<Texture2D>("InitCard");
            font = GlobalInfo.content.Load<SpriteFont>("SpriteFont1");
        }

        public void Update(GameTime gameTime)
        {
            if (bEnd)
                return;

            float totalTime = 0.2f;
            time += gameTime.ElapsedGameTime.TotalSeconds;

            // On each 0.2 s tick the newest card first snaps to its final slot, then the next card
            // is added at startPosition.
            if (time > totalTime)
            {
                time = 0;
                // isEnd stays true only if every player was already marked done before this tick,
                // so the animation ends one tick after the last card is dealt.
                bool isEnd = true;

                for(int i = 0;i<GlobalInfo.nPlayer;i++)
                {
                    if (endStatus[i])
                        continue;
                    else
                        isEnd = false;
                    
                    int num =  showCardList[i].Count;
                    if (num > 0)
                    {
                        // Up to 8 cards sit 50 pixels apart; the third card for player 1 lands at
                        // X 230, Y 270. Past 8, the whole row is spread over 400 pixels, so 10
                        // cards sit 40 apart.
                        if(num>8)
                        for (int j = 0; j < num; j++)
                            ((Card)showCardList[i][j]).position.X = j * 400 / num + position.X + 30;
                        else
                        ((Card)showCardList[i][num - 1]).position.X = (num - 1) * 50 + position.X + 30;

                        ((Card)showCardList[i][num - 1]).position.Y = i * 120 + position.Y + 50;
                    }
                    int j2;
                    for (j2 = 0; j2 < nCardType; j2++)
                    {
                        if (getCardList[i, j2] > 0)
                        {
                            Card card = new Card(texture_card[j2], (CardType)j2, 0);//第三个参数是cardID并没有赋值
                            card.position = startPosition;
                            showCardList[i].Add(card);
                            getCardList[i, j2]--;
                            break;

                        }
                    }
                    // Reaching nCardType means no type had cards left, so nothing was added and
                    // this player is done.
                    if (j2 == nCardType)
                        endStatus[i] = true;
                }

                if (isEnd)
                    bEnd = true;
            }
            else
            {
                // Between ticks the newest card moves in a straight line from startPosition toward
                // its slot by time / 0.2; after 0.1 s it is halfway there.
                for (int i = 0; i < GlobalInfo.nPlayer; i++)
                {
                    if (endStatus[i])
                        continue;
                    int num = showCardList[i].Count;
                    Vector2 desPos;
                    if (num > 0)
                    {
                        if (num > 8)
                        {
                            desPos = new Vector2((num - 1) * 400f / num + position.X + 30, i * 120 + position.Y + 50);
                        }
                        else
                            desPos = new Vector2((num - 1) * 50 + position.X + 30, i * 120 + position.Y + 50);

                        ((Card)showCardList[i][num - 1]).position.X = (desPos.X - startPosition.X) * (float)time / totalTime + startPosition.X;
                        ((Card)showCardList[i][num - 1]).position.Y = (desPos.Y - startPosition.Y) * (float)time / totalTime + startPosition.Y;
                    }
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);
            foreach (ArrayList list in showCardList)
            {
                foreach (Card card in list)
                    card.Draw(gameTime, spriteBatch);
            }

            // The nine card textures are drawn as a stacked deck 5 pixels apart, ending 5 pixels
            // left of startPosition.
            for (int i = 0; i < nCardType; i++)
                spriteBatch.Draw(texture_card[i], new Vector2(startPosition.X + (i -nCardType)*5, startPosition.Y), new Rectangle(0, 0, texture_card[i].Width, texture_card[i].Height), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0);

            for (int i = 0; i < playerList.Count; i++)
            {
                spriteBatch.DrawString(font, ((Player)playerList[i]).name, new Vector2(position.X + 65, position.Y + i*120+13), Color.Black);
            }
        }

        void InitDistributeCardNum()//初始化每种卡牌的发放数量为2
        {
            for(int i = 0; i<GlobalInfo.nPlayer;i++)
                for (int j = 0; j < nCardType; j++)
                    getCardList[i,j]=2;
        }

        /// <summary>
        /// Reads nPlayer × 9 int32 values, player by player, and adds each count to that player's
        /// CardNum. The totals change when the message arrives, not as the cards animate.
        /// </summary>
        public void SetRecvData(byte[] bytes,int startIndex)
        {
            for (int i = 0; i < GlobalInfo.nPlayer; i++)
                for (int j = 0; j < nCardType; j++)
                {
                    getCardList[i, j] = BitConverter.ToInt32(bytes, startIndex);
                    ((Player)playerList[i]).CardNum[j] += getCardList[i, j];
                    startIndex += 4;
                }
        }
    }
}
