/*
 * Handles the card-placement phase of a turn. Within a 30-second countdown the local player picks
 * a card from the operating board and then clicks the map to place it, and each placed card
 * becomes a mark in the player's build or action list. A small state machine moves from Idle to a
 * chosen-card state on a card click, and back to Idle after placing or on a right-click cancel.
 * When the countdown ends, the map and card handlers are detached and the step reports itself
 * ended. Setting IsEnd to false restarts the timer and reattaches them.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    class Step2
    {
        private GameFlow gameFlow;

        private CountDown timing;

        public bool IsEnd
        {
            get
            {
                return bEnd;
            }
            set
            {
                bEnd = value;
                // Only starting a round (false) restarts the timer and rebinds the handlers;
                // setting true just records the flag.
                if (!bEnd)
                {
                    timing.StartTiming(30);
                    // 倒计时结束时Update会清除点击响应，每次进入第二步时重新设置
                    map.OnClick = new EventHandler(OnClickMap);
                    foreach (MyButton button in cardButtonList)
                        button.OnClick = new EventHandler(OnClickCard);
                }
            }
        }
        private bool bEnd = true;
        private Step2State step2State;

        /// <summary>
        /// Button order in this list is the card type: index i is read as card type i in
        /// OnClickCard, CardNum and texture_card.
        /// </summary>
        private System.Collections.ArrayList cardButtonList = GlobalInfo.operatingBoard.cardButtonList;
        /// <summary>
        /// -1 means no card is selected. Any value of 0 or more is the selected card type, and it
        /// also makes DrawMouseCard draw that card at the cursor.
        /// </summary>
        private int nPressCardType = -1;

        private BuildCardMark tempbuildCardMark;
        private ActionCardMark tempActionCardMark;

        readonly MyMouse mouse = GlobalInfo.mouse;
        readonly Player myself = GlobalInfo.player;
        Texture2D[] texture_card = GlobalInfo.texture_card;
        readonly Map map = GlobalInfo.map;

        public Step2(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            bEnd = true;
            step2State = Step2State.Idle;
            /* 按钮响应 */
            map.OnClick = new EventHandler(OnClickMap);
            foreach (MyButton button in cardButtonList)
            {
                button.OnClick = new EventHandler(OnClickCard);
            }

            timing = new CountDown(gameFlow, new Vector2(300, 30));
        }

        public void Update(GameTime gameTime)
        {
            timing.Update(gameTime);
            // Once the countdown is over, clearing OnClick makes the map and card buttons inert
            // until the next round rebinds them.
            if (timing.IsEnd)
            {
                map.OnClick = null;
                foreach (MyButton button in cardButtonList)
                {
                    button.OnClick = null;
                }
                bEnd = true;
            }
            // A right-button release (pressed last frame, released now) while a card is held drops
            // the selection without spending a card.
            if (nPressCardType >= 0)
            {
                // 取消卡牌布置
                if (mouse.preRightState == MyMouseState.RightButtonPressed
                    && mouse.curRightState == MyMouseState.RightButtonReleased)
                {
                    step2State = Step2State.Idle;
                    nPressCardType = -1;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            /* 在屏幕右边显示一个倒计时面板 */
            timing.Draw(gameTime, spriteBatch);
            // 绘制卡片选择的状态
            DrawMouseCard(gameTime, spriteBatch);

            // 绘制玩家选择的卡片
            foreach (BuildCardMark mark in myself.buildCardList)
            {
                mark.buildCardChoosen.Draw(gameTime, spriteBatch);
            }
            foreach (ActionCardMark mark in myself.actionCardList)
            {
                mark.actionCardChoosen.Draw(gameTime, spriteBatch);
            }
        }

        /// <summary>
        /// 点击卡牌触发的事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnClickCard(object obj, EventArgs e)
        {
            // Card clicks are ignored while a card is already chosen, so the player must place or
            // cancel it first.
            if (step2State == Step2State.Idle)
            {
                /* 标记状态 --> 选择地图的位置 */
                /* 显示提前准备好的卡片图片*/
                //取出当前的状态
                int i;
                // The sender's position in cardButtonList gives the card type, and a sender not in
                // the list is ignored.
                for (i = 0; i < cardButtonList.Count; i++)
                {
                    if (cardButtonList[i] == obj)
                    {
                        break;
                    }
                }
                if (i == cardButtonList.Count)
                    return;

                //首先判定是否拥有对应数量的卡片
                if (myself.CardNum[i] <= 0)
                    return;
                nPressCardType = i;

                // Indices below buildCardNum are build cards and the next actionCardNum indices
                // are action cards; with 3 of each, a click on index 4 gives ActionCardChosen.
                if (nPressCardType < GlobalInfo.buildCardNum)
                {
                    step2State = Step2State.BuildCardChosen;
                }
                else if (nPressCardType < (GlobalInfo.buildCardNum + GlobalInfo.actionCardNum))
                {
                    step2State = Step2State.ActionCardChosen;
                }
            }
        }

        /// <summary>
        /// 布置卡牌触发的事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void OnClickMap(object obj, EventArgs e)
        {
            if (step2State == Step2State.ActionCardChosen
                || step2State == Step2State.BuildCardChosen)
            {
                // A placement needs a selected card and a position that CanLocateCard accepts,
                // which as shown is every position.
                if (nPressCardType < 0 || !CanLocateCard(mouse.Position))
                {
                    return;
                }


                // One card of the chosen type is taken from the player's hand for each placement.
                myself.CardNum[nPressCardType]--;

                if (step2State == Step2State.BuildCardChosen)
                {
                    tempbuildCardMark = new BuildCardMark();

                    // Types 0 to 2 map to forest, manufacturing and power-station build cards, and
                    // each Card gets the matching texture and its type index.
                    switch (nPressCardType)
                    {
                        case 0:
                            tempbuildCardMark.buildCardChoosen = new Card(texture_card[0], CardType.ForestCard, 0);
                            break;
                        case 1:
                            tempbuildCardMark.buildCardChoosen = new Card(texture_card[1], CardType.ManufacturingCard, 1);
                            break;
                        case 2:
                            tempbuildCardMark.buildCardChoosen = new Card(texture_card[2], CardType.PowerStationCard, 2);
                            break;
                        default:
                            return;
                    }
                    // The card is drawn where the map was clicked, because its position is the
                    // mouse position at that moment.
                    tempbuildCardMark.buildCardChoosen.position = GlobalInfo.mouse.Position;

                    myself.buildCardList.Add(tempbuildCardMark);
                    // Returning to Idle and clearing the selection lets the next card click start
                    // a new placement.
                    step2State = Step2State.Idle;
                    nPressCardType = -1;
                }
                else if (step2State == Step2State.ActionCardChosen)
                {
                    tempActionCardMark = new ActionCardMark();
                    // Types 3 to 5 map to buy-land, support and resource-transfer action cards.
                    switch (nPressCardType)
                    {
                        case 3:
                            tempActionCardMark.actionCardChoosen = new Card(texture_card[3], CardType.BuyLandCard, 3);
                            break;
                        case 4:
                            tempActionCardMark.actionCardChoosen = new Card(texture_card[4], CardType.SupportCard, 4);
                            break;
                        case 5:
                            tempActionCardMark.actionCardChoosen = new Card(texture_card[5], CardType.ResourceTransferCard, 5);
                            break;
                        default:
                            return;
                    }
                    tempActionCardMark.actionCardChoosen.position = GlobalInfo.mouse.Position;

                    myself.actionCardList.Add(tempActionCardMark);
                    step2State = Step2State.Idle;
                    nPressCardType = -1;
                }
            }
        }

        /// <summary>
        /// 判断当前卡片是否可以被布局在当前位置
        /// </summary>
        /// <param name="position"></param>
        private bool CanLocateCard(Vector2 position)
        {
            return true;
        }

        /// <summary>
        /// 显示鼠标上的卡片
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        private void DrawMouseCard(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (nPressCardType >= 0)
            {
                // The held card is drawn at 70% scale with its top-left corner at the cursor.
                spriteBatch.Draw(texture_card[nPressCardType], mouse.Position,
                    new Rectangle(0, 0, texture_card[nPressCardType].Width, texture_card[nPressCardType].Height),
                    Color.White, 0, Vector2.Zero, 0.7f, SpriteEffects.None, 0);
            }
        }
    }
}
