/*
 * Runs a timed card-trading round between the local player and every other player; the local
 * player is kept at index 0 of the shared lists. The local player builds an offer by clicking card
 * pickers and slots, and each change is broadcast. RecvTradeInfo applies one incoming message per
 * Update to an opponent's offer or confirmation state. Each opponent's button steps through
 * states: match copies their offer mirrored into ours, each side then confirms, and Trade moves
 * the cards once both have. Setting IsEnd to false starts the countdown, and Update does nothing
 * once the round has ended.
 */
using System;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace GameDemo
{
	//step 1 game core 1 trade part

	class Step1
	{
		/// <summary>
		/// Field initializers copy these from GlobalInfo when Step1 is constructed, so GlobalInfo
		/// must already be initialized.
		/// </summary>
		public readonly ContentManager content = GlobalInfo.content;
		public readonly MyMouse mouse = GlobalInfo.mouse;

		/// <summary>
		/// Starts ended. The round only runs after IsEnd is set to false, which also calls
		/// StartTiming(30) on the countdown.
		/// </summary>
		private bool bEnd = true;		//true means end
		public bool IsEnd
		{
			get { return bEnd; }
			set { bEnd = value; if (!bEnd) timeCountDown.StartTiming(30); }
		}

		private Vector2 position = new Vector2(30, 50);

		private readonly ArrayList playerList = GlobalInfo.playerList;
		private readonly Texture2D[] texture_littlecard = GlobalInfo.texture_littlecard;
		/// <summary>
		/// Sizes everything below: offers hold 2 * 9 = 18 counts and cardList holds 9 + 9 + 4 + 4 =
		/// 26 buttons.
		/// </summary>
		private const int nCardType = 9;

		//for trade
		private enum TradeStatus : byte { 
			/// <summary>
			/// Ready shows the match button. WaitForConfirm means the offers mirror each other and
			/// a trade click is expected. WaitForTrade means that side has confirmed.
			/// </summary>
			Ready = 0, WaitForConfirm = 1, WaitForTrade = 2
		};
		private Texture2D texture, texture_match, texture_trade, texture_cancel;
		private GameFlow gameFlow;
		private SpriteFont font;
		
		private ArrayList buttonList;

		/// <summary>
		/// Indices 0-8 pick a card type to give and 9-17 a type to want. Indices 18-21 show up to
		/// four given cards and 22-25 up to four wanted cards. OnClickCard dispatches on this
		/// index.
		/// </summary>
		private ArrayList cardList;
		/// <summary>
		/// One TradeInfo per player in playerList order; index 0 is our own offer. nCard 0-8 counts
		/// given cards per type and 9-17 wanted ones.
		/// </summary>
		private ArrayList tradeInfoList;
		/// <summary>
		/// Two halves of nPlayer - 1 entries each. Index i - 1 is our state toward opponent i, and
		/// index i + nPlayer - 2 is opponent i's state toward us; with four players, opponent 2
		/// uses indices 1 and 4.
		/// </summary>
		private ArrayList tradeStatusList;

		private CountDown timeCountDown;

		public Step1(GameFlow gameFlow)
		{
			this.gameFlow = gameFlow;

			texture = content.Load<Texture2D>("tradeBoard");
			font = content.Load<SpriteFont>("SpriteFont1");
			texture_match = content.Load<Texture2D>("match");
			texture_trade = content.Load<Texture2D>("trade");
			texture_cancel = content.Load<Texture2D>("cancel");

			buttonList = new ArrayList();
			MyButton tmp;
			for (int i = 0; i < GlobalInfo.nPlayer - 1; i++)
			{
				tmp = new MyButton(texture_match);
				// Match buttons step 260 pixels, one per opponent: x 140, 400 and 660 with four
				// players.
				tmp.position = new Vector2(140 + 260 * i, 310);
				tmp.OnClick += new EventHandler(OnClickTradeButton);
				buttonList.Add(tmp);
			}
			tradeStatusList = new ArrayList();
			for (int i = 0; i < (GlobalInfo.nPlayer - 1) * 2; i++) tradeStatusList.Add(TradeStatus.Ready);

			InitCardList();
			InitTradeInfoList();

			timeCountDown = new CountDown(gameFlow, new Vector2(400, 6));
		}

		public void Update(GameTime gameTime)
		{
			if (bEnd) return;

			timeCountDown.Update(gameTime);
			if (timeCountDown.IsEnd)
			{
				bEnd = true;
				return;
			}

			UpdateTradeInfo();

			foreach (MyButton button in buttonList)
			{
				button.Update(gameTime);
			}
			foreach (MyButton button in cardList)
			{
				button.Update(gameTime);
			}
		}

		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{

			spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White);
			for (int i = 1; i < GlobalInfo.nPlayer; i++)
			{
				spriteBatch.DrawString(font, ((Player)playerList[i]).name, new Vector2(120 + (i - 1) * 270, 75), Color.Black);
			}

			foreach (MyButton button in buttonList)
			{
				button.Draw(gameTime, spriteBatch);
			}
			
			foreach (MyButton button in cardList)
			{
				button.Draw(gameTime, spriteBatch);
			}

			DrawCardNum(spriteBatch);
			DrawTradeCard(spriteBatch);

			timeCountDown.Draw(gameTime, spriteBatch);
		}

		

		private void InitCardList()
		{
			cardList = new ArrayList();
			MyButton tmp;

			float paddingX = 37.77778f;

			for (int i = 0; i < nCardType; i++)
			{
				tmp = new MyButton(texture_littlecard[i]);
				// Give pickers span x 80 to about 382, and want pickers start at 460 on the same
				// row.
				tmp.position = new Vector2(80 + i * paddingX, 500);
				tmp.OnClick += new EventHandler(OnClickCard);
				cardList.Add(tmp);
			}
			for (int i = 0; i < nCardType; i++)
			{
				tmp = new MyButton(texture_littlecard[i]);
				tmp.position = new Vector2(460 + i * paddingX, 500);
				tmp.OnClick += new EventHandler(OnClickCard);
				cardList.Add(tmp);
			}

			for (int i = 0; i < 4; i++)
			{
				tmp = new MyButton(texture_littlecard[i]);
				tmp.position = new Vector2(120 + i * 60, 380);
				tmp.OnClick += new EventHandler(OnClickCard);
				// Slot buttons start hidden; DrawTradeCard shows and textures as many as the offer
				// fills.
				tmp.IsHide = true;
				cardList.Add(tmp);
			}
			for (int i = 0; i < 4; i++)
			{
				tmp = new MyButton(texture_littlecard[i]);
				tmp.position = new Vector2(500 + i * 60, 380);
				tmp.OnClick += new EventHandler(OnClickCard);
				tmp.IsHide = true;
				cardList.Add(tmp);
			}

		}

		private void InitTradeInfoList()
		{
			tradeInfoList = new ArrayList();
			TradeInfo tmp;
			for (int i = 0; i < GlobalInfo.nPlayer; i++)
			{
				tmp = new TradeInfo();
				tmp.nID = ((Player)playerList[i]).id;
				tmp.nCard = new int[nCardType * 2];
				tmp.nGiveCardCnt = tmp.nWantCardCnt = 0;
				tradeInfoList.Add(tmp);
			}
		}

		private void OnClickCard(object obj, EventArgs e)
		{
			int nButton;
			for (nButton = 0; nButton < cardList.Count; nButton++)
			{
				if (cardList[nButton] == obj)
				{
					break;
				}
			}
			if (nButton == cardList.Count) return;

			TradeInfo trade = (TradeInfo)tradeInfoList[0];
			Player player = (Player)playerList[0];
			if (nButton < nCardType)
			{
				// A type can only be offered while we hold more copies than are already offered,
				// and each side is capped at four cards.
				if (trade.nGiveCardCnt >= 4) return;		
				if (player.CardNum[nButton] - trade.nCard[nButton] <= 0) return;
				trade.nGiveCardCnt++;

				trade.nCard[nButton]++;
			}
			else if (nButton < nCardType * 2)		
			{
				if (trade.nWantCardCnt >= 4) return;
				trade.nWantCardCnt++;
				trade.nCard[nButton]++;
			
			}
			else if (nButton < nCardType * 2 + 4)		
			{
				int tmp, i;
				tmp = 0;
				// Walks the give counts until the running total reaches slot index + 1, leaving i
				// one past the type that fills the clicked slot. With counts 2, 0, 1, the third
				// slot (button 20) stops at i = 3 and removes one card of type 2.
				for (i = 0; i < nCardType && tmp < nButton - (nCardType * 2) + 1; i++)
					tmp += trade.nCard[i];
				if (i == 0) return;
				trade.nCard[i - 1]--;
				trade.nGiveCardCnt--;

			}
			else if (nButton < nCardType * 2 + 4 + 4)		
			{
				int tmp, i;
				tmp = 0;
				// Same walk over the want half; nButton - 21 equals slot index + 1 for want slots
				// 22..25.
				for (i = nCardType; i < nCardType * 2 && tmp < nButton - (nCardType * 2) - 3; i++)
					tmp += trade.nCard[i];
				if (i == nCardType) return;
				trade.nCard[i - 1]--;
				trade.nWantCardCnt--;
			}

			UpdateTradeButton();

			// A negative id marks an offer broadcast; receivers look up the sender by its absolute
			// value.
			SendTradeInfo(-1 * trade.nID);
		}

		private void OnClickTradeButton(object obj, EventArgs e)
		{
			TradeInfo trade = (TradeInfo)tradeInfoList[0];

			int nButton;
			for (nButton = 1; nButton <= buttonList.Count; nButton++)
			{
				if (buttonList[nButton - 1] == obj)
				{
					break;
				}
			}
			// nButton is the opponent's index in playerList, since button k - 1 belongs to player
			// k.
			if (nButton > buttonList.Count) return;

			if (TradeStatus.Ready == (TradeStatus)tradeStatusList[nButton - 1])
			{
				if (CanMatch(nButton))
				{
					TradeInfo otherTrade = (TradeInfo)tradeInfoList[nButton];
					// Our give counts take their want counts and our want counts take their give
					// counts, so the two offers mirror each other.
					for (int i = 0; i < nCardType; i++) trade.nCard[i + nCardType] = otherTrade.nCard[i];
					for (int i = nCardType; i < nCardType * 2; i++) trade.nCard[i - nCardType] = otherTrade.nCard[i];
					trade.nGiveCardCnt = otherTrade.nWantCardCnt;
					trade.nWantCardCnt = otherTrade.nGiveCardCnt;
					((MyButton)obj).Release_Texture = texture_trade;
					tradeStatusList[nButton - 1] = TradeStatus.WaitForConfirm;
					SendTradeInfo(-1 * trade.nID);
				}
			}
			else if (TradeStatus.WaitForConfirm == (TradeStatus)tradeStatusList[nButton - 1])
			{
				
				// Index nButton + nPlayer - 2 holds the opponent's state toward us; if they have
				// already confirmed, our click completes the trade.
				if (TradeStatus.WaitForTrade == (TradeStatus)tradeStatusList[nButton + GlobalInfo.nPlayer - 2])
				{
					Trade(nButton);
					UpdateTradeButton();					
				}
				else
				{
					((MyButton)obj).Release_Texture = texture_cancel;
					tradeStatusList[nButton - 1] = TradeStatus.WaitForTrade;
				}
				// Confirmation is sent with the opponent's positive id, addressed to that player; the
				// payload carries our own id so the receiver knows who confirmed.
				SendTradeInfo(((TradeInfo)tradeInfoList[nButton]).nID);
			}
			else
			{
				((MyButton)obj).Release_Texture = texture_trade;
				// Clicking while waiting withdraws our confirmation; the offer broadcast makes the
				// opponent reset our state to Ready in RecvTradeInfo.
				tradeStatusList[nButton - 1] = TradeStatus.WaitForConfirm;
				SendTradeInfo(-1 * trade.nID);
			}
		}

		private void DrawCardNum(SpriteBatch spriteBatch)
		{
			float paddingX = 37.77778f;
			for (int i = 0; i < nCardType; i++)
			{
				// Shows, under the give pickers, how many of each type remain after the cards
				// already offered.
				spriteBatch.DrawString(font, (((Player)playerList[0]).CardNum[i] - ((TradeInfo)tradeInfoList[0]).nCard[i]).ToString(), new Vector2(95 + i * paddingX, 560), Color.Black);
			}
		}

		private void DrawTradeCard(SpriteBatch spriteBatch)
		{
			float paddingX;
			Vector2 cardStartPos = new Vector2(60, 160);
			TradeInfo tmp;
			//other player trade info
			for (int i = 1; i < GlobalInfo.nPlayer; i++)
			{
				tmp = (TradeInfo)tradeInfoList[i];
				// Spreads the cards over 70 pixels, so four cards step 17.5 pixels. A count of 0
				// gives infinity in float division. Stored offers start empty, are cleared by
				// Trade and must pass IsValidTradeInfo, so that side's counts are then all zero
				// and nothing is drawn.
				paddingX = 70.0f / (tmp.nGiveCardCnt);
				cardStartPos.X = (i - 1) * 260 + 50;
				for (int j = 0; j < nCardType; j++)
				{
					for (int count = 0; count < tmp.nCard[j]; count++)
					{
						spriteBatch.Draw(texture_littlecard[j], cardStartPos, Color.White);
						cardStartPos.X += paddingX;
					}
				}
				paddingX = 70.0f / (tmp.nWantCardCnt);
				cardStartPos.X = (i - 1) * 260 + 190;
				for (int j = nCardType; j < 2 * nCardType; j++)
				{
					for (int count = 0; count < tmp.nCard[j]; count++)
					{
						spriteBatch.Draw(texture_littlecard[j - nCardType], cardStartPos, Color.White);
						cardStartPos.X += paddingX;
					}
				}
			}
			//my trade info(interactive part)
			tmp = (TradeInfo)tradeInfoList[0];
			// Fills the slot buttons in order, one per offered copy, and hides the unused ones;
			// the next Update sees these textures and visibility.
			int nButton = 0;
			for (int j = 0; j < nCardType; j++)
			{
				for (int count = 0; count < tmp.nCard[j]; count++)
				{
					((MyButton)cardList[nButton + (nCardType * 2)]).Release_Texture = texture_littlecard[j];
					((MyButton)cardList[nButton + (nCardType * 2)]).IsHide = false;
					nButton++;
				}
			}
			for (int j = nButton; j < 4; j++) 
			{
				((MyButton)cardList[j + (nCardType * 2)]).IsHide = true;
			}
			nButton = 0;
			for (int j = 0; j < nCardType; j++)
			{
				for (int count = 0; count < tmp.nCard[j + nCardType]; count++)
				{
					((MyButton)cardList[nButton + (nCardType * 2) + 4]).Release_Texture = texture_littlecard[j];
					((MyButton)cardList[nButton + (nCardType * 2) + 4]).IsHide = false;
					nButton++;
				}
			}
			for (int j = nButton; j < 4; j++)
			{
				((MyButton)cardList[j + (nCardType * 2) + 4]).IsHide = true;
			}
		}

		private bool CanMatch(int nPlayerID)
		{
			TradeInfo otherTrade = (TradeInfo)tradeInfoList[nPlayerID];
			Player player = (Player)playerList[0];
			// Matching needs both sides of their offer to be non-empty and needs us to hold every
			// card they want.
			if (otherTrade.nGiveCardCnt == 0 || otherTrade.nWantCardCnt == 0) return false;
			for (int i = nCardType; i < nCardType * 2; i++)
			{
				if (otherTrade.nCard[i] > player.CardNum[i - nCardType])
				{
					return false;
				}
			}
			return true;
		}

		private bool CanTrade(int nPlayerID)
		{
			TradeInfo otherTrade = (TradeInfo)tradeInfoList[nPlayerID];
			TradeInfo trade = (TradeInfo)tradeInfoList[0];
			// True only when both offers are non-empty and are exact mirrors, type by type.
			if (otherTrade.nGiveCardCnt == 0 || otherTrade.nWantCardCnt == 0 || trade.nGiveCardCnt == 0 || trade.nWantCardCnt == 0) return false;
			for (int i = 0; i < nCardType; i++)
			{
				if (otherTrade.nCard[i] != trade.nCard[i + nCardType]) return false;
			}
			for (int i = nCardType; i < nCardType * 2; i++)
			{
				if (otherTrade.nCard[i] != trade.nCard[i - nCardType]) return false;
			}
			return true;
		}

		private void Trade(int nPlayerID)
		{
			Player player = (Player)playerList[0];
			TradeInfo trade = (TradeInfo)tradeInfoList[0];
			for (int i = 0; i < nCardType; i++)
			{
				// Each type changes by wanted minus given; for example, giving 2 and wanting 1 of
				// a type lowers its count by 1.
				player.CardNum[i] += trade.nCard[i + nCardType] - trade.nCard[i];
			}
			for (int i = 0; i < nCardType * 2; i++) trade.nCard[i] = 0;
			trade.nWantCardCnt = trade.nGiveCardCnt = 0;
			TradeInfo otherTrade = (TradeInfo)tradeInfoList[nPlayerID];
			for (int i = 0; i < nCardType * 2; i++) otherTrade.nCard[i] = 0;
			otherTrade.nWantCardCnt = otherTrade.nGiveCardCnt = 0;
			// Only the opponent's state toward us is reset here. Callers follow with
			// UpdateTradeButton, which returns our state to Ready now that both offers are empty.
			tradeStatusList[nPlayerID + GlobalInfo.nPlayer - 2] = TradeStatus.Ready;
		}

		private void UpdateTradeButton()
		{
			for (int i = 1; i < playerList.Count; i++)
			{

				if (CanTrade(i))
				{
					((MyButton)buttonList[i - 1]).Release_Texture = texture_trade;
					// Any opponent whose offer mirrors ours gets the trade button; all others fall
					// back to the match button and Ready.
					tradeStatusList[i - 1] = TradeStatus.WaitForConfirm;
				}
				else
				{
					((MyButton)buttonList[i - 1]).Release_Texture = texture_match;
					tradeStatusList[i - 1] = TradeStatus.Ready;
				}
			}
		}
	
		private void SendTradeInfo(int nType)
		{ 
			// Byte 0 is message type 3, bytes 1-4 hold the int nType in machine byte order from
			// BitConverter, and our TradeInfo bytes follow. The full 1024-byte buffer is sent.
			byte[] body = new byte[1024];
			int nTail = 0;
			
			body[0] = 3;
			nTail++;
			byte[] bytes = BitConverter.GetBytes(nType);
			Array.Copy(bytes, 0, body, nTail, bytes.Length);
			nTail += bytes.Length;

			bytes = ((TradeInfo)tradeInfoList[0]).GetBytes();
			Array.Copy(bytes, 0, body, nTail, bytes.Length);
			nTail += bytes.Length;
            
			GlobalInfo.client.SendMessge(body);
		}

		private int RecvTradeInfo()
		{
			byte[] rbuffer = GlobalInfo.client.ReceiveMessge();
			if (rbuffer == null) return 0;
			int nTail = 0;
			int nType;
			
			// Messages shorter than the header plus one TradeInfo, or not of type 3, are ignored
			// and return 0.
			if (rbuffer.Length < 1 + 4 + ((TradeInfo)tradeInfoList[0]).GetBytes().Length)
				return 0;
			if (rbuffer[0] != 3)
				return 0;
			nTail++;
			nType = BitConverter.ToInt32(rbuffer, nTail);
			nTail += 4;

			if (nType < 0)
			{
				for (int i = 1; i < GlobalInfo.nPlayer; i++)
				{
					if (((TradeInfo)tradeInfoList[i]).nID == -1 * nType)
					{
						TradeInfo received = new TradeInfo();
						received.nCard = new int[nCardType * 2];
						// Parsed into a scratch copy first, so an offer that fails validation
						// never overwrites the stored one.
						received.SetBytes(rbuffer, nTail);
						if (!IsValidTradeInfo(received)) break;
						((TradeInfo)tradeInfoList[i]).SetBytes(rbuffer, nTail);
						// An offer update withdraws that opponent's earlier confirmation.
						tradeStatusList[i + GlobalInfo.nPlayer - 2] = TradeStatus.Ready;
						break;
					}
				}
			}
			else if (nType > 0)
			{
				// A positive nType is a confirmation addressed by id. Only confirmations for us
				// are handled, and the payload's nID names the confirming player.
				if (nType == ((TradeInfo)tradeInfoList[0]).nID)
				{
					TradeInfo tmp = new TradeInfo();
					tmp.nCard = new int[nCardType * 2];
					tmp.SetBytes(rbuffer, nTail);
					
					for (int i = 1; i < GlobalInfo.nPlayer; i++)
					{
						if (((TradeInfo)tradeInfoList[i]).nID == tmp.nID)
						{
							// If we have already confirmed, their confirmation completes the
							// trade; otherwise it is recorded for our own trade click to find.
							if((TradeStatus)tradeStatusList[i - 1] == TradeStatus.WaitForTrade)
							{
								Trade(i);
								UpdateTradeButton();
							}
							else
							{
								tradeStatusList[i + GlobalInfo.nPlayer - 2] = TradeStatus.WaitForTrade;
							}
						}
					}
					
				}
			}
			return nType;
		}

		private void UpdateTradeInfo()
		{
			// Called once per Update, so at most one message is handled per frame.
			RecvTradeInfo();
		}

		private bool IsValidTradeInfo(TradeInfo info)
		{
			if (info.nCard == null || info.nCard.Length < nCardType * 2) return false;
			int give = 0, want = 0;
			for (int i = 0; i < nCardType * 2; i++)
			{
				// Each count must be 0-4, each side may hold at most four cards in total, and both
				// totals must equal the stated counts.
				if (info.nCard[i] < 0 || info.nCard[i] > 4) return false;
				if (i < nCardType) give += info.nCard[i];
				else want += info.nCard[i];
			}
			return give <= 4 && want <= 4 && give == info.nGiveCardCnt && want == info.nWantCardCnt;
		}
	}
}
