/*
 * Plays whole rounds across the three copies of a Table and checks the card phases: placing in
 * phase 2, revealing to every copy in phase 4, and the deal that follows. Place and PlaceAndReveal
 * act through the same buttons and map a player uses, and RunTo steps every copy until all reach
 * the wanted phase. Dealt holds the starting count of each of the nine card types, which the deal
 * checks compare against. Other tests check the winner once every land is owned, the byte round
 * trip of card marks, and when the server deals.
 */
using System;
using System.Collections;
using System.Reflection;
using GameDemo;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using State = GameDemo.GameFlow.GameFlowState;

namespace GameDemo.Tests
{
    public class RoundTests
    {
        /// <summary>
        /// Types 3 to 5 start with two cards and the others with four, as in the server's
        /// player-data message.
        /// </summary>
        internal static readonly int[] Dealt = { 4, 4, 4, 2, 2, 2, 4, 4, 4 };

        /// <summary>
        /// Picks the card button and clicks the map, as a player places a card in phase 2.
        /// </summary>
        static void Place(Table.Copy copy, int cardType)
        {
            copy.Click("operatingBoard.cardButtonList", cardType);
            // Click has entered the copy, so this map click acts on that copy's objects in
            // GlobalInfo.
            copy.map.OnClick(copy.map, null);
        }

        /// <summary>
        /// Phase 1 ends; a places a build card that adds one to the economy, and b an action
        /// card, with a bid of two money cards; then every copy reveals.
        /// </summary>
        static void PlaceAndReveal(Table table)
        {
            table.RunTo(State.State_Step2, Table.EndOfCountdown);
            Place(table.copies[0], 0);
            ((BuildCardMark)table.copies[0].player.buildCardList[0]).buildCardChoosen.BuildCardAttribute.Economy = 1;
            Place(table.copies[1], 3);
            ((ActionCardMark)table.copies[1].player.actionCardList[0]).moneycardNum = 2;
            table.RunTo(State.State_Step4, Table.EndOfCountdown);
        }

        [Fact]
        public void PlacingPicksACardAndDropsItsCount()
        {
            using (Table table = new Table())
            {
                table.RunTo(State.State_Step2, Table.EndOfCountdown);
                Table.Copy a = table.copies[0];
                // With no cards of type 1 left, the pick places nothing.
                a.player.CardNum[1] = 0;
                Place(a, 1);
                Assert.Empty(a.player.buildCardList);

                // A right click cancels a pick.
                a.Click("operatingBoard.cardButtonList", 3);
                // A right button released after being pressed is the cancel; the state is set back
                // after the update so the next frame sees no new release.
                GlobalInfo.mouse.preRightState = MyMouseState.RightButtonPressed;
                GlobalInfo.mouse.curRightState = MyMouseState.RightButtonReleased;
                a.mainGame.Update(Table.Frame);
                GlobalInfo.mouse.preRightState = GlobalInfo.mouse.curRightState;
                a.map.OnClick(a.map, null);
                Assert.Empty(a.player.actionCardList);

                Place(a, 0);
                Place(a, 3);
                // Each placement takes one card: type 0 drops from 4 to 3 and type 3 from 2 to 1.
                Assert.Equal(3, a.player.CardNum[0]);
                Assert.Equal(1, a.player.CardNum[3]);
                // The button index is the card type: 0 lands in the build list as a ForestCard, 3
                // in the action list as a BuyLandCard.
                Assert.Equal(CardType.ForestCard, ((BuildCardMark)a.player.buildCardList[0]).buildCardChoosen.cardType);
                Assert.Equal(CardType.BuyLandCard, ((ActionCardMark)a.player.actionCardList[0]).actionCardChoosen.cardType);
            }
        }

        [Fact]
        public void RevealShowsEveryPlayersCardsAndExecutesThem()
        {
            using (Table table = new Table())
            {
                PlaceAndReveal(table);
                Table.Copy a = table.copies[0], b = table.copies[1], c = table.copies[2];
                // c sees a's build card and b's action card in its own copies of those players.
                BuildCardMark build = (BuildCardMark)c.Other(a.player.id).buildCardList[0];
                ActionCardMark action = (ActionCardMark)c.Other(b.player.id).actionCardList[0];
                Assert.Equal(CardType.ForestCard, build.buildCardChoosen.cardType);
                Assert.Equal(CardType.BuyLandCard, action.actionCardChoosen.cardType);
                // a and b each hold exactly one card for the other's single placement.
                Assert.Single(a.Other(b.player.id).actionCardList);
                Assert.Single(b.Other(a.player.id).buildCardList);
                // b's bid of two money cards beats land 0's value of nothing.
                Assert.Equal(b.player.id, GlobalInfo.districts[0].ownerID);
                // The three copies share GlobalInfo.districts here, and each applies a's card.
                Assert.Equal(3, GlobalInfo.districts[0].attribute.Economy);
            }
        }

        static void AssertDealt(Table table, int[] placed)
        {
            for (int k = 0; k < 3; k++)
            {
                Table.Copy copy = table.copies[k];
                // placed holds the type each copy placed, -1 for none; for a, type 0 gives 4 + 2 -
                // 1 = 5, and for b, type 3 gives 2 + 2 - 1 = 3.
                for (int j = 0; j < 9; j++)
                    Assert.Equal(Dealt[j] + 2 - (j == placed[k] ? 1 : 0), copy.player.CardNum[j]);
                // Each row of the animation deals two cards of each of the nine types.
                foreach (ArrayList row in (ArrayList[])copy.Get("gameFlow.step4.distributeCard.showCardList"))
                {
                    Assert.Equal(18, row.Count);
                    ArrayList textures = new ArrayList();
                    foreach (Card card in row)
                    {
                        // Cards come in pairs of one type, so position p holds type p / 2;
                        // position 7 holds type 3.
                        Assert.Equal((CardType)(row.IndexOf(card) / 2), card.cardType);
                        object texture = typeof(Card).GetField("texture", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(card);
                        if (!textures.Contains(texture)) textures.Add(texture);
                    }
                    // Nine different textures: each card type is drawn with its own.
                    Assert.Equal(9, textures.Count);
                }
            }
        }

        [Fact]
        public void DealAddsTwoOfEachCardToEveryPlayer()
        {
            using (Table table = new Table())
            {
                PlaceAndReveal(table);
                // Normal-length frames carry the copies from the reveal through the deal to the
                // next round's phase 1.
                table.RunTo(State.State_Step1, Table.Frame);
                AssertDealt(table, new int[] { 0, 3, -1 });
            }
        }

        [Fact]
        public void SecondRoundPlacesRevealsAndDealsAgain()
        {
            using (Table table = new Table())
            {
                PlaceAndReveal(table);
                table.RunTo(State.State_Step1, Table.Frame);
                table.RunTo(State.State_Step2, Table.EndOfCountdown);
                Table.Copy a = table.copies[0], c = table.copies[2];
                Place(c, 1);
                // Two dealt after round one, minus the one just placed: 4 + 2 - 1 = 5.
                Assert.Equal(Dealt[1] + 1, c.player.CardNum[1]);
                table.RunTo(State.State_Step4, Table.EndOfCountdown);
                Assert.Single(a.Other(c.player.id).buildCardList);
                table.RunTo(State.State_Step1, Table.Frame);
                // Two deals add four of each type, less the one card of type 1 that c placed.
                for (int j = 0; j < 9; j++)
                    Assert.Equal(Dealt[j] + 4 - (j == 1 ? 1 : 0), c.player.CardNum[j]);
                // Still 18, not 36: the second deal's animation rows are built afresh.
                Assert.Equal(18, ((ArrayList[])c.Get("gameFlow.step4.distributeCard.showCardList"))[0].Count);
            }
        }

        [Fact]
        public void GameEndsWhenEveryLandIsOwned()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();
                // Every land gets an owner, and playerList[2] is given all 30 by count.
                foreach (District district in GlobalInfo.districts)
                    district.ownerID = 1;
                ((Player)GlobalInfo.playerList[2]).ownLandNum = 30;
                Step4 step4 = new Step4(null);
                step4.Update(Table.Frame);
                Assert.True(step4.AllEnd);
                // The winner named is playerList[2], the entry given ownLandNum 30, which
                // GlobalInfo.init named Opponent 2.
                Assert.Equal("Opponent 2 win!", MenuTests.Field(step4, "winStringShow"));
            }
        }

        [Fact]
        public void CardMarksRoundTripThroughTheirBytes()
        {
            using (Game1 game = new Game1())
            {
                game.RunOneFrame();
                // Every field gets a distinct value, including a negative Ecology and fractional
                // positions, so a swapped or unsigned field would show.
                Card card = new Card(GlobalInfo.texture_card[4], CardType.SupportCard, 4);
                card.BuildCardAttribute.Economy = 1;
                card.BuildCardAttribute.Ecology = -2;
                card.BuildCardAttribute.Energy = 3;
                card.position = new Microsoft.Xna.Framework.Vector2(12.5f, 300);
                card.moneyCard = 5;
                card.desLandID = 6;

                ActionCardMark action = new ActionCardMark();
                action.actionCardChoosen = card;
                action.moneycardNum = 7;
                action.LandID = 8;
                BuildCardMark build = new BuildCardMark();
                build.buildCardChoosen = card;
                build.position = new Microsoft.Xna.Framework.Vector2(40, 50.5f);
                build.LandID = 9;

                ActionCardMark action2 = new ActionCardMark();
                // The decoded marks start from a different card, a ForestCard with id 0, so any
                // field SetBytes does not write fails the checks.
                action2.actionCardChoosen = new Card(GlobalInfo.texture_card[0], CardType.ForestCard, 0);
                action2.SetBytes(action.GetBytes(), 0);
                BuildCardMark build2 = new BuildCardMark();
                build2.buildCardChoosen = new Card(GlobalInfo.texture_card[0], CardType.ForestCard, 0);
                build2.SetBytes(build.GetBytes(), 0);

                // Length() gives exactly the number of bytes GetBytes writes.
                Assert.Equal(ActionCardMark.Length(), action.GetBytes().Length);
                Assert.Equal(BuildCardMark.Length(), build.GetBytes().Length);
                Assert.Equal(new object[] { 7, 8 }, new object[] { action2.moneycardNum, action2.LandID });
                Assert.Equal(new object[] { build.position, 9 }, new object[] { build2.position, build2.LandID });
                foreach (Card read in new Card[] { action2.actionCardChoosen, build2.buildCardChoosen })
                {
                    Assert.Equal(new object[] { CardType.SupportCard, 4, 5, 6, card.position, card.width, card.height },
                        new object[] { read.cardType, read.cardID, read.moneyCard, read.desLandID, read.position, read.width, read.height });
                    Assert.Equal(new int[] { 1, -2, 3 }, new int[] { read.BuildCardAttribute.Economy, read.BuildCardAttribute.Ecology, read.BuildCardAttribute.Energy });
                }
            }
        }

        /// <summary>
        /// The types of the messages that arrive within a short while, in order; a deal must
        /// give every player two of each card type.
        /// </summary>
        static string Types(CTcpClient client)
        {
            // Sorted before returning, so only which types arrived counts, not their order; each
            // type is one digit, so one character.
            string types = string.Empty;
            DateTime end = DateTime.Now.AddMilliseconds(500);
            while (DateTime.Now < end)
            {
                byte[] bytes = client.ReceiveMessge();
                if (bytes == null) continue;
                types += bytes[0];
                if (bytes[0] == 5)
                {
                    // A deal message: a type byte and then one Int32 for each of nine types for
                    // each of three players, 1 + 108 = 109 bytes, each count 2.
                    Assert.Equal(1 + 3 * 9 * 4, bytes.Length);
                    for (int i = 0; i < 3 * 9; i++)
                        Assert.Equal(2, BitConverter.ToInt32(bytes, 1 + i * 4));
                }
            }
            char[] sorted = types.ToCharArray();
            Array.Sort(sorted);
            return new string(sorted);
        }

        [Fact]
        public void ServerDealsOnlyAfterEveryPlayersPhase3Message()
        {
            int[] ids;
            CTcpClient[] clients = NetworkTests.HostThreePlayers(out ids);
            try
            {
                foreach (CTcpClient client in clients)
                    Assert.NotNull(NetworkTests.Receive(client, 1));

                // Type 4 marks the end of a player's phase 3 and type 3 a trade message; their
                // other twelve bytes stay zero.
                byte[] phase3 = new byte[13];
                phase3[0] = 4;
                byte[] trade = new byte[13];
                trade[0] = 3;
                // A second round checks that the count of phase 3 messages starts again after a
                // deal.
                for (int round = 0; round < 2; round++)
                {
                    // The server passes each message to the other two clients: client 0 gets
                    // client 1's 4 and client 2's 3.
                    clients[0].SendMessge(phase3);
                    clients[1].SendMessge(phase3);
                    clients[2].SendMessge(trade);
                    Assert.Equal("34", Types(clients[0]));
                    Assert.Equal("34", Types(clients[1]));
                    // Client 2 sees both phase 3 messages but no deal, since its own trade message
                    // does not count.
                    Assert.Equal("44", Types(clients[2]));

                    clients[2].SendMessge(phase3);
                    // Once the third phase 3 message arrives the server deals to all three
                    // clients; client 2 gets the deal but not its own message.
                    Assert.Equal("45", Types(clients[0]));
                    Assert.Equal("45", Types(clients[1]));
                    Assert.Equal("5", Types(clients[2]));
                }
            }
            finally
            {
                NetworkTests.Close(clients);
            }
        }
    }
}
