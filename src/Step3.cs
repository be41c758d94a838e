/*
 * Resolves a turn once every player's card marks are known. It sends the local player's marks and
 * polls for the other players' marks, then applies build cards to district attributes and settles
 * land purchases from action cards. IsEnd = false starts a round by clearing the other players'
 * received flags, and Update keeps polling until all flags are set before running ExecuteAllCards
 * and ending the step. Marks travel in a type-4 message that carries the sender's ID and two
 * counted lists, action marks first and build marks second.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
    class Step3
    {
        private GameFlow gameFlow;

        public bool IsEnd
        {
            get
            {
                return bEnd;
            }
            set
            {
                bEnd = value;
                // 新的第三步重新等待其他玩家的卡片标记
                if (!bEnd)
                    for (int i = 1; i < bRecvCardMark.Length; i++)
                        bRecvCardMark[i] = false;
                // Own marks are sent on every IsEnd assignment, whether it starts or ends the
                // step.
                SendCardMark();
            }
        }
        /// <summary>
        /// Holds one flag per player slot in playerList order. Slot 0 is the local player and stays
        /// true, so only slots 1 onward are awaited.
        /// </summary>
        private bool[] bRecvCardMark;
        private bool bEnd = true;

        readonly System.Collections.ArrayList playerList = GlobalInfo.playerList;
        readonly Player myself = GlobalInfo.player;

        public Step3(GameFlow gameFlow)
        {
            this.gameFlow = gameFlow;
            bEnd = true;
            bRecvCardMark = new bool[GlobalInfo.nPlayer];
            bRecvCardMark[0] = true;    //自己的标记不需要接受
        }

        public void Update(GameTime gameTime)
        {
            // At most one message is read per frame, and once every flag is true the cards are
            // resolved and the step ends.
            if (!IsRecvAllMark())
            {
                RecvCardMark();
            }
            else
            {
                ExecuteAllCards();
                bEnd = true;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (Player player in playerList)
            {
                foreach (ActionCardMark actionCardMark in player.actionCardList)
                {
                    actionCardMark.actionCardChoosen.Draw(gameTime, spriteBatch);
                }
                foreach (BuildCardMark buildCardMark in player.buildCardList)
                {
                    buildCardMark.buildCardChoosen.Draw(gameTime, spriteBatch);
                }
            }
        }

        public void ExecuteAllCards()
        {
            // 先执行建筑卡
            ExecuteBuildCard();
            ExecuteActionCard();
        }

        /// <summary>
        /// 执行建筑卡对地块数据的修改
        /// </summary>
        private void ExecuteBuildCard()
        {
            foreach (Player player in playerList)
            foreach (BuildCardMark mark in player.buildCardList)
            {
                /* 建筑卡的标记，像地块中添加建筑物 */
                ModifyDistrictData(mark.LandID, mark.buildCardChoosen);
            }
        }

        /// <summary>
        /// 修改对应地块的数据，就是卡片对地段的效果
        /// </summary>
        /// <param name="districtID">地块</param>
        /// <param name="buildCard">建筑卡</param>
        private void ModifyDistrictData(int districtID, Card buildCard)
        {
            // Each build card adds its ecology, economy and energy deltas to the target district,
            // so two cards on one district stack.
            GlobalInfo.districts[districtID].attribute.Ecology += buildCard.BuildCardAttribute.Ecology;
            GlobalInfo.districts[districtID].attribute.Economy += buildCard.BuildCardAttribute.Economy;
            GlobalInfo.districts[districtID].attribute.Energy += buildCard.BuildCardAttribute.Energy;
        }

        /// <summary>
        /// 执行活动卡
        /// </summary>
        private void ExecuteActionCard()
        {
            // Only districts 0, 1 and 2 are settled in the purchase loop below.
            int nLandCount = 3;
            /* 活动卡的标记 */
            CompeteInformation cinfo = new CompeteInformation(nLandCount);  // 土地竞争情况
            /* 先进行所有活动卡的聚类 */
            for (int i = 0; i < GlobalInfo.playerList.Count; i++)
            {
                Player player = (Player)GlobalInfo.playerList[i];
                // 每个玩家
                foreach (ActionCardMark mark in player.actionCardList)
                {
                    // 玩家对应的每张行动卡
                    if (mark.actionCardChoosen.cardType == CardType.BuyLandCard)
                    {
                        // 购地卡
                        if (mark.moneycardNum > cinfo.bestBuyers[mark.LandID].moneyCardNum)
                        {
                            // 更新土地竞争者的情况
                            cinfo.bestBuyers[mark.LandID].moneyCardNum = mark.moneycardNum;
                            cinfo.bestBuyers[mark.LandID].BuyerID = player.id;
                        }
                    }
                    else if (mark.actionCardChoosen.cardType == CardType.SupportCard)
                    {
                        // 支持卡
                        cinfo.supportMoneyCards[mark.LandID] += mark.moneycardNum;
                    }
                    else if (mark.actionCardChoosen.cardType == CardType.ResourceTransferCard)
                    {
                    }
                }
            }

            /* 再进行土地的购买 */
            for (int i = 0; i < nLandCount; i++)
            {
                // A purchase succeeds only if the best bid strictly exceeds the land's money value
                // plus total support: a bid of 5 against value 2 and support 2 succeeds (5 > 4),
                // while a bid of 4 fails.
                if (cinfo.bestBuyers[i].moneyCardNum > GlobalInfo.districts[i].moneyValue + cinfo.supportMoneyCards[i])
                {
                    // 购买成功
                    GlobalInfo.districts[i].ownerID = cinfo.bestBuyers[i].BuyerID;
                }
            }
        }

        /// <summary>
        /// 发送自己的卡片标记
        /// </summary>
        private void SendCardMark()
        {
            // 发送过程中应该包含发送之前的数据
            byte[] data = new byte[1024];
            int nIndex = 0;
            // Layout is the type byte 4, a 4-byte player ID, a 4-byte action count, each action
            // mark's bytes, a 4-byte build count, then each build mark's bytes. The whole
            // 1024-byte buffer is sent, and unused bytes stay zero.
            data[nIndex] = 4;   // 消息类型
            nIndex++;
            byte[] playerIDBytes = BitConverter.GetBytes(myself.id);
            for (int i = 0; i < playerIDBytes.Length; i++, nIndex++)
                data[nIndex] = playerIDBytes[i];

            // 发送ActionCardList
            byte[] cardCnt = BitConverter.GetBytes(myself.actionCardList.Count);
            for (int i = 0; i < cardCnt.Length; i++, nIndex++)
                data[nIndex] = cardCnt[i];
            foreach (ActionCardMark mark in myself.actionCardList)
            {
                byte[] markBytes = mark.GetBytes();
                for (int i = 0; i < markBytes.Length; i++, nIndex++)
                    data[nIndex] = markBytes[i];
            }
            //发送BuildCardList
            cardCnt = BitConverter.GetBytes(myself.buildCardList.Count);
            for (int i = 0; i < cardCnt.Length; i++, nIndex++)
                data[nIndex] = cardCnt[i];
            foreach (BuildCardMark mark in myself.buildCardList)
            {
                byte[] markBytes = mark.GetBytes();
                for (int i = 0; i < markBytes.Length; i++, nIndex++)
                    data[nIndex] = markBytes[i];
            }

            GlobalInfo.client.SendMessge(data);
        }

        /// <summary>
        /// 接受其他玩家的卡片标记
        /// </summary>
        private void RecvCardMark()
        {
            byte[] data = GlobalInfo.client.ReceiveMessge();
            // At least the type byte and player ID are needed; other messages and other types are
            // ignored, and the poll repeats next frame.
            if (data == null || data.Length < 5)
                return;

            int nIndex = 0;
            if (data[nIndex] != 4)
                return;
            nIndex++;

            int playerID = BitConverter.ToInt32(data, nIndex);
            nIndex += 4;
            // Only slots 1 onward are searched, so a message carrying the local player's ID or an
            // unknown ID sets no flag.
            for (int i = 1; i < GlobalInfo.nPlayer; i++)
            {
                // {自己的信息不需要接受}
                Player player = (Player)playerList[i];
                if (playerID == player.id)
                {
                    // The counts are checked against the buffer length before either list is
                    // cleared, so a truncated message leaves the player's previous marks
                    // untouched.
                    if (!IsCardMarkDataComplete(data, nIndex))
                        return;
                    int cardCnt = BitConverter.ToInt32(data, nIndex);
                    nIndex += 4;
                    // The lists are replaced rather than appended to, so a repeated message from
                    // the same player does not duplicate marks.
                    player.actionCardList.Clear();
                    for (int j = 0; j < cardCnt; j++)
                    {
                        ActionCardMark mark = new ActionCardMark();
                        // Each mark is given a Card object before SetBytes reads its fields from
                        // the buffer.
                        mark.actionCardChoosen = new Card(GlobalInfo.texture_card[0], CardType.ForestCard, 0);
                        mark.SetBytes(data, nIndex);
                        nIndex += ActionCardMark.Length();
                        player.actionCardList.Add(mark);
                    }

                    cardCnt = BitConverter.ToInt32(data, nIndex);
                    nIndex += 4;
                    player.buildCardList.Clear();
                    for (int j = 0; j < cardCnt; j++)
                    {
                        BuildCardMark mark = new BuildCardMark();
                        mark.buildCardChoosen = new Card(GlobalInfo.texture_card[0], CardType.ForestCard, 0);
                        mark.SetBytes(data, nIndex);
                        nIndex += BuildCardMark.Length();
                        player.buildCardList.Add(mark);
                    }

                    bRecvCardMark[i] = true;
                }
            }
        }

        /// <summary>
        /// 卡片标记数据的长度是否与其中的数量相符
        /// </summary>
        private static bool IsCardMarkDataComplete(byte[] data, int nIndex)
        {
            // Walks the same layout as RecvCardMark without building marks: each count must be
            // non-negative, and the marks it announces must fit in the bytes after it.
            if (nIndex + 4 > data.Length)
                return false;
            int cardCnt = BitConverter.ToInt32(data, nIndex);
            nIndex += 4;
            // Dividing the remaining length instead of multiplying the count keeps a huge count
            // from overflowing. If 100 bytes remained and a mark took 12 bytes, at most 8 marks
            // would pass.
            if (cardCnt < 0 || cardCnt > (data.Length - nIndex) / ActionCardMark.Length())
                return false;
            nIndex += cardCnt * ActionCardMark.Length();
            if (nIndex + 4 > data.Length)
                return false;
            cardCnt = BitConverter.ToInt32(data, nIndex);
            nIndex += 4;
            return cardCnt >= 0 && cardCnt <= (data.Length - nIndex) / BuildCardMark.Length();
        }

        /// <summary>
        /// 是否得到了所有玩家的卡牌标记
        /// </summary>
        /// <returns></returns>
        private bool IsRecvAllMark()
        {
            foreach (bool b in bRecvCardMark)
                if (!b) return false;
            return true;
        }
    }
}
