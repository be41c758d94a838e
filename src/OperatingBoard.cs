/*
 * Builds and draws the card panel. It shows nine card buttons along the bottom for the local
 * player and two columns of small cards for each of two other players, each labelled with that
 * player's count for that card index. Update forwards to every button and to every player in
 * GlobalInfo.playerList. Draw draws the buttons and counts, then each player. Draw reads
 * playerList entries 1 and 2, so at least three players must exist, and each CardNum must have
 * nine entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections;


namespace GameDemo
{
    class OperatingBoard
    {
        public ArrayList cardButtonList;
        /// <summary>
        /// This field initializer reads GlobalInfo.texture_card when the board is constructed, so
        /// those textures must be loaded first.
        /// </summary>
        Texture2D[] texture_card = GlobalInfo.texture_card;

        Texture2D[] other2PlayerCards;

        Vector2[] cardPosition;

        Vector2[] cardPosition2;

        public SpriteFont font;

        public Player player1;

        public Player player2;

        public OperatingBoard()
        {
            font = GlobalInfo.content.Load<SpriteFont>("Font");
            // The array is allocated before InitCardList runs, because InitCardList fills it.
            other2PlayerCards = new Texture2D[9];

            InitCardList();
            initPosition();

        }

        public void Update(GameTime gameTime)
        {
            foreach (MyButton curCardButton in cardButtonList)
                curCardButton.Update(gameTime);

            foreach (Player curPlayer in GlobalInfo.playerList)
                curPlayer.Update(gameTime);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (MyButton cardbutton in cardButtonList)
                cardbutton.Draw(gameTime, spriteBatch);

            MyButton button;
            for (int i = 0; i < 9; ++i)
            {
                // This relies on the first nine list entries being the card buttons in index
                // order, as InitCardList adds them.
                button = (MyButton)cardButtonList[i];
                spriteBatch.DrawString(font, GlobalInfo.player.CardNum[i].ToString(),
                    new Vector2(button.position.X + 45, button.position.Y + 70), Color.Red);
            }

            for (int i = 0; i < 9; ++i)
            {
                // The same list entry is cast again on each pass, so player1 always ends up as
                // entry 1.
                player1 = (Player)GlobalInfo.playerList[1];
                spriteBatch.Draw(other2PlayerCards[i], cardPosition[i], Color.White);
                spriteBatch.DrawString(font, player1.CardNum[i].ToString(),
                    new Vector2(cardPosition[i].X + 28, cardPosition[i].Y + 40), Color.Red);
            }

            for (int i = 0; i < 9; ++i)
            {
                player2 = (Player)GlobalInfo.playerList[2];
                spriteBatch.Draw(other2PlayerCards[i], cardPosition2[i], Color.White);
                spriteBatch.DrawString(font, player2.CardNum[i].ToString(),
                    new Vector2(cardPosition2[i].X + 28, cardPosition2[i].Y + 40), Color.Red);
            }

            foreach (Player curPlayer in GlobalInfo.playerList)
                curPlayer.Draw(gameTime, spriteBatch);
        }

        private void InitCardList()
        {
            cardButtonList = new ArrayList();
            MyButton curCard;

            // The width of texture 1 spaces out all nine buttons, so the cards are assumed to be
            // the same width. Button i sits at X = 90 + i*(w+3); with w = 80, button 2 is at 256.
            float cardWidth = texture_card[1].Width;
            for (int i = 0; i < 9; ++i)
            {
                curCard = new MyButton(texture_card[i], null);
                curCard.position = new Vector2(90 + i * (cardWidth + 3), 595);
                cardButtonList.Add(curCard);

                // All nine small cards load the same asset.
                other2PlayerCards[i] = GlobalInfo.content.Load<Texture2D>("little card/card1");
            }

        }

        void initPosition()
        {
            // The cards form two columns. Indices 0 to 4 sit at X 5 with Y 110, 173, 236, 299,
            // 362, and indices 5 to 8 sit at X 46 with Y 110, 173, 236, 299.
            cardPosition = new Vector2[9];
            cardPosition[0].X = 5;
            cardPosition[0].Y = 110;

            cardPosition[1].X = 5;
            cardPosition[1].Y = cardPosition[0].Y + 63;

            cardPosition[2].X = 5;
            cardPosition[2].Y = cardPosition[1].Y + 63;

            cardPosition[3].X = 5;
            cardPosition[3].Y = cardPosition[2].Y + 63;

            cardPosition[4].X = 5;
            cardPosition[4].Y = cardPosition[3].Y + 63;

            cardPosition[5].X = 46;
            cardPosition[5].Y = 110;

            cardPosition[6].X = 46;
            cardPosition[6].Y = cardPosition[0].Y + 63;

            cardPosition[7].X = 46;
            cardPosition[7].Y = cardPosition[1].Y + 63;

            cardPosition[8].X = 46;
            cardPosition[8].Y = cardPosition[2].Y + 63;

            cardPosition2 = new Vector2[9];
            // The second player's cards use the same rows, shifted 810 pixels to the right.
            for (int i = 0; i < 9; ++i)
            {
                cardPosition2[i].X = cardPosition[i].X + 810;
                cardPosition2[i].Y = cardPosition[i].Y;
            }

        }
    }
}
