/*
 * Tests phase 1 card trades between the copies of a Table. Offers are built by clicking step 1's
 * cardList, where indices 0 to 8 give one card of a type and 9 to 17 ask for one. Matches and
 * confirmations come from step 1's buttonList, one button per opponent. Send writes raw trade
 * messages to check that bad offers and confirmations sent to another player change nothing.
 */
using System;
using System.Collections;
using GameDemo;
using Xunit;

namespace GameDemo.Tests
{
    public class TradeTests
    {
        static int[] Offer(Table.Copy copy, int index)
        {
            // tradeInfoList runs parallel to playerList: entry 0 is the copy's own offer, and the
            // others hold what each opponent offered.
            return ((TradeInfo)((ArrayList)copy.Get("gameFlow.step1.tradeInfoList"))[index]).nCard;
        }

        /// <summary>
        /// The index of the opponent with that id in the copy's lists (1 or 2).
        /// </summary>
        static int IndexOf(Table.Copy copy, int id)
        {
            return copy.playerList.IndexOf(copy.Other(id));
        }

        [Fact]
        public void MatchedOffersTradeWhenBothConfirm()
        {
            using (Table table = new Table())
            {
                Table.Copy a = table.copies[0], b = table.copies[1], c = table.copies[2];
                a.player.CardNum[8] = 0;
                // Give one card of type 0 and want one of type 3; a give of type 8, which a
                // holds none of, is refused.
                a.Click("gameFlow.step1.cardList", 0);
                a.Click("gameFlow.step1.cardList", 8);
                a.Click("gameFlow.step1.cardList", 9 + 3);
                Assert.Equal(1, Offer(a, 0)[0]);
                Assert.Equal(0, Offer(a, 0)[8]);
                table.Settle();
                foreach (Table.Copy other in new Table.Copy[] { b, c })
                {
                    int[] seen = Offer(other, IndexOf(other, a.player.id));
                    Assert.Equal(1, seen[0]);
                    Assert.Equal(1, seen[9 + 3]);
                }

                // b matches, confirms and cancels; the cancel withdraws b's confirmation, so a's
                // confirmation waits for b's next one.
                for (int k = 0; k < 3; k++)
                    b.Click("gameFlow.step1.buttonList", IndexOf(b, a.player.id) - 1);
                table.Settle();
                // The opponent buttons skip index 0, the copy itself, so the button for playerList
                // index 1 is button 0.
                a.Click("gameFlow.step1.buttonList", IndexOf(a, b.player.id) - 1);
                table.Settle();
                a.Click("gameFlow.step1.buttonList", IndexOf(a, b.player.id) - 1);
                table.Settle();
                // Neither of a's two clicks completes the trade: apart from the emptied type 8,
                // a's counts are still the dealt ones.
                Assert.Equal(new int[] { 4, 4, 4, 2, 2, 2, 4, 4, 0 }, a.player.CardNum);
                b.Click("gameFlow.step1.buttonList", IndexOf(b, a.player.id) - 1);
                table.Settle();

                // b's fresh confirmation completes it: a gives one type 0, 4 to 3, and gets one
                // type 3, 2 to 3; b makes the opposite moves, and c is untouched.
                Assert.Equal(new int[] { 3, 4, 4, 3, 2, 2, 4, 4, 0 }, a.player.CardNum);
                Assert.Equal(new int[] { 5, 4, 4, 1, 2, 2, 4, 4, 4 }, b.player.CardNum);
                Assert.Equal(RoundTests.Dealt, c.player.CardNum);
            }
        }

        static void Send(Table.Copy from, int nType, TradeInfo info)
        {
            byte[] body = new byte[1024];
            body[0] = 3;
            // After the type byte comes an Int32 that these tests set to the sender's negated id
            // for an offer, or to another player's id for a confirmation, and then the TradeInfo
            // bytes.
            Array.Copy(BitConverter.GetBytes(nType), 0, body, 1, 4);
            byte[] bytes = info.GetBytes();
            Array.Copy(bytes, 0, body, 5, bytes.Length);
            from.client.SendMessge(body);
        }

        static TradeInfo Bad(int id, int give, int want, params int[] cards)
        {
            TradeInfo info = new TradeInfo();
            info.nID = id;
            // cards holds pairs of index and count; the totals are set apart from them so they can
            // disagree.
            info.nCard = new int[18];
            for (int i = 0; i < cards.Length; i += 2)
                info.nCard[cards[i]] = cards[i + 1];
            info.nGiveCardCnt = give;
            info.nWantCardCnt = want;
            return info;
        }

        [Fact]
        public void InvalidOffersAndConfirmationsForAnotherPlayerChangeNothing()
        {
            using (Table table = new Table())
            {
                Table.Copy a = table.copies[0], b = table.copies[1], c = table.copies[2];
                a.Click("gameFlow.step1.cardList", 0);
                a.Click("gameFlow.step1.cardList", 9 + 3);
                table.Settle();
                // A copy, since Offer returns the stored array itself.
                int[] stored = (int[])Offer(b, IndexOf(b, a.player.id)).Clone();
                Assert.Equal(1, stored[0]);

                int id = a.player.id;
                // More than four of a type, a negative count, more than four given, totals that
                // disagree with the counts.
                Send(a, -id, Bad(id, 5, 0, 0, 5));
                Send(a, -id, Bad(id, 0, 1, 0, -1, 10, 1));
                // Three of type 0 and two of type 1: each under four, but five given in all.
                Send(a, -id, Bad(id, 5, 0, 0, 3, 1, 2));
                // The totals claim two given while the counts give one.
                Send(a, -id, Bad(id, 2, 1, 0, 1, 12, 1));
                table.Settle();
                // None of the four changed what b holds for a's offer.
                Assert.Equal(stored, Offer(b, IndexOf(b, a.player.id)));

                // b matches a's offer and confirms; a confirmation from a addressed to c must
                // not complete b's trade.
                b.Click("gameFlow.step1.buttonList", IndexOf(b, a.player.id) - 1);
                b.Click("gameFlow.step1.buttonList", IndexOf(b, a.player.id) - 1);
                table.Settle();
                a.Enter();
                // a's own offer, sent as a confirmation addressed to c.
                Send(a, c.player.id, (TradeInfo)((ArrayList)a.Get("gameFlow.step1.tradeInfoList"))[0]);
                table.Settle();
                // b matched and confirmed, yet neither a nor b traded: the card counts are still
                // the dealt ones.
                Assert.Equal(RoundTests.Dealt, b.player.CardNum);
                Assert.Equal(RoundTests.Dealt, a.player.CardNum);
            }
        }
    }
}
