/*
 * Runs the menu screen shown after the player name is entered. It loads paired textures, wraps
 * them in MyButton objects and hooks each button's OnClick to a handler. Update and Draw read the
 * same boolean flags. While isInMainManu is set, the create, join, settings, help and exit buttons
 * are active; otherwise only the help view's return button or the settings view's OK button is.
 * Creating starts a TcpServer and then connects the shared client through GlobalInfo, joining only
 * connects, and exiting raises Game1.isExited for Game1.Update to act on.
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
	public class CLogin
	{
		Texture2D newServertex, joinServertex;
		Texture2D newServertexP, joinServertexP;
		Texture2D helpTex, helpTexP;
		Texture2D settingTex, settingTexP;
		Texture2D exitTex, exitTexP;
		/// <summary>
		/// The OK and return buttons load the same two assets as the exit button, so all three look
		/// alike on screen.
		/// </summary>
		Texture2D OKBtnTex, OKBtnTexP;
		Texture2D returnBtnTex, returnBtnTexP;

		MyButton newServerBtn, joinServerBtn,helpBtn,settingBtn, exitBtn;
		MyButton OKBtn;
		MyButton returnBtn;
		Vector2 newServervec, joinServervec;
		
		ContentManager content;
		GraphicsDeviceManager graphics;
		public SpriteFont font;
		/// <summary>
		/// isInMainManu chooses between the main menu and a sub-view, and bhelp or bsettings
		/// chooses which sub-view. While bcreated or bjoined is true, the create and join buttons
		/// are neither updated nor drawn.
		/// </summary>
		bool bcreated,
		bjoined,
		bsearched,
		bhelp,
		bsettings,
		isInMainManu;

		string serverip;
		public CLogin(IServiceProvider serviceProvider,GraphicsDeviceManager _graphics)
		{
			// A separate ContentManager built from the game's services and rooted at the same
			// folder Game1 uses, so this class loads its own assets.
			content = new ContentManager(serviceProvider, "Content");
			graphics = _graphics;
			bcreated = false;
			bjoined = false;
			bsearched = false;
			bhelp = false;
			bsettings = false;

			isInMainManu = true;
			// Textures must load before InitButton, which hands them to the MyButton constructors.
			LoadTexture(content);
			GetTexturePosition();
			InitButton();
		}
		void GetTexturePosition()
		{
			// Integer arithmetic on the preferred back-buffer size: with Game1's 900 by 700 this
			// gives x 225 for both, y 155 for create (1400 / 9) and 388 for join (3500 / 9).
			newServervec.X = graphics.PreferredBackBufferWidth / 4;
			joinServervec.X = newServervec.X;
			newServervec.Y = graphics.PreferredBackBufferHeight *2/ 9;
			joinServervec.Y = graphics.PreferredBackBufferHeight *5/ 9;
		}
		
		void LoadTexture(ContentManager content)
		{
			newServertex = content.Load<Texture2D>("createButton");
			joinServertex = content.Load<Texture2D>("joinGameButton");
			newServertexP = content.Load<Texture2D>("createButtonP");
			joinServertexP = content.Load<Texture2D>("joinGameButtonP");
			helpTex = content.Load<Texture2D>("helpButton");
			helpTexP = content.Load<Texture2D>("helpButtonP");
			exitTex = content.Load<Texture2D>("exitButton");
			exitTexP = content.Load<Texture2D>("exitButtonP");
			settingTex = content.Load<Texture2D>("settingButton");
			settingTexP = content.Load<Texture2D>("settingButtonP");
			OKBtnTex = content.Load<Texture2D>("exitButton");
			OKBtnTexP = content.Load<Texture2D>("exitButtonP");

			returnBtnTex = content.Load<Texture2D>("exitButton");
			returnBtnTexP = content.Load<Texture2D>("exitButtonP");

			font = content.Load<SpriteFont>("Font");

		}

		void SetTexturePos(float nX, float nY, float jX, float jY)
		{
			newServervec.X = nX;
			newServervec.Y = nY;
			joinServervec.X = jX;
			joinServervec.Y = jY;
		}

		void InitButton()
		{ 
			newServerBtn = new MyButton(newServertex,newServertexP);
			joinServerBtn = new MyButton(joinServertex,joinServertexP);
			helpBtn = new MyButton(helpTex, helpTexP);
			settingBtn = new MyButton(settingTex, settingTexP);
			exitBtn = new MyButton(exitTex, exitTexP);
			OKBtn = new MyButton(OKBtnTex, OKBtnTexP);
			returnBtn = new MyButton(returnBtnTex, returnBtnTexP);
			// Main-menu buttons sit in a column at x 380, 70 pixels apart. OK and return reuse the
			// exit spot at y 580; those two are only updated and drawn while the main menu is
			// hidden.
			newServerBtn.position = new Vector2(380,300);
			joinServerBtn.position = new Vector2(380, 370);
			settingBtn.position = new Vector2(380, 440);
			helpBtn.position = new Vector2(380, 510);
			exitBtn.position = new Vector2(380, 580);

			OKBtn.position = new Vector2(380, 580);
			returnBtn.position = new Vector2(380, 580);
			newServerBtn.OnClick += new EventHandler(CreateNewServer);
			joinServerBtn.OnClick += new EventHandler(JoinServer);
			settingBtn.OnClick += new EventHandler(settingBtnClick);
			helpBtn.OnClick += new EventHandler(helpBtnClick);
			OKBtn.OnClick += new EventHandler(OKButtonClick);
			returnBtn.OnClick += new EventHandler(returnButtonClick);
			exitBtn.OnClick += new EventHandler(exitButtonClick);
		}
		public void Update(GameTime gameTime)
		{
			if (isInMainManu)
			{
				if (bcreated == false && bjoined == false)
				{

					newServerBtn.Update(gameTime);
					joinServerBtn.Update(gameTime);
				}
				// bhelp and bsettings are only set when isInMainManu is cleared, and only cleared
				// when it is set again. Inside this branch both tests therefore pass, and the two
				// buttons always update.
				if (bhelp == false)
				{
					helpBtn.Update(gameTime);
				}
				if (bsettings == false)
				{
					settingBtn.Update(gameTime);
				}
				
				exitBtn.Update(gameTime);
			}
			else
			{
				
				if(bhelp == true)
				{
					returnBtn.Update(gameTime);
				}
			
				if(bsettings == true)
				{
					OKBtn.Update(gameTime);
				}
			}

			
		}
		
		public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
		{
			if (isInMainManu)
			{
				if (bcreated == false && bjoined == false)
				{
					newServerBtn.Draw(gameTime, spriteBatch);
		 			joinServerBtn.Draw(gameTime, spriteBatch); 
				}
				if (bhelp == false)
				{
					helpBtn.Draw(gameTime, spriteBatch);
				}
				if (bsettings == false)
				{
					settingBtn.Draw(gameTime, spriteBatch);
				}
				exitBtn.Draw(gameTime, spriteBatch);
			}
			else
			{
				if(bcreated == true || bjoined == true )
				{ 
					DrawServerMsg(spriteBatch);
				}
				if (bhelp == true)
				{
					drawHelpInfo(spriteBatch);
					returnBtn.Draw(gameTime, spriteBatch);
				}

				if (bsettings == true)
				{
					OKBtn.Draw(gameTime, spriteBatch);
				}
			}
		}

		void CreateNewServer(object obj, EventArgs e)
		{
			try
			{
				// Set before the attempt so the create and join buttons stop responding during
				// setup; a failed connection or any exception restores both flags so the menu
				// works again.
				bcreated = true;
				// The server is started before connecting. The connection result becomes bjoined
				// and bcreated copies it, so a failed connect brings the create and join buttons
				// back.
				GlobalInfo.server = TcpServer.getInstance();
				GlobalInfo.server.run();
				GlobalInfo.client = CTcpClient.getInstance();
				bjoined = GlobalInfo.client.ConnectToServer(CTcpClient.GetIP());
				bcreated = bjoined;

			}
			catch (Exception)
			{
				bcreated = false;
				bjoined = false;
			}

		}
		void JoinServer(object obj, EventArgs e)
		{
			// Raised before connecting so create and join stop updating during the attempt; the
			// connect result then decides whether they return.
			bjoined = true;
			GlobalInfo.client = CTcpClient.getInstance();
			bjoined = GlobalInfo.client.ConnectToServer(CTcpClient.GetIP());

		}
		
		public void DrawServerMsg(SpriteBatch spriteBatch)
		{
			// Draw calls this only outside the main menu, and only while bcreated or bjoined is
			// set.
			string msg = "Please wait...";
			spriteBatch.DrawString(font, msg, new Vector2(161, 161),Color.White);
		}

		void helpBtnClick(object obj, EventArgs e)
		{
			 isInMainManu = false;
			 bhelp = true;
		}
		void drawHelpInfo(SpriteBatch spriteBatch)
		{
			spriteBatch.DrawString(font, "help!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", new Vector2(161, 161), Color.White);
		}
		void exitButtonClick(object obj, EventArgs e)
		{
			// Closing the socket ends the thread that waits for the ready message; Game1 closes a
			// hosted server when it unloads.
			if (GlobalInfo.client != null)
				GlobalInfo.client.stopSocket();
			// Game1.Update checks this static flag on each frame and calls Exit.
			Game1.isExited = true;
		}
		void settingBtnClick(object obj, EventArgs e)
		{
			isInMainManu = false;
			bsettings = true;
		
		}
		void drawSettingInfo()
		{
		}

		void OKButtonClick(object obj, EventArgs e)
		{
			bsettings = false;
			isInMainManu = true;
		}

		void returnButtonClick(object obj, EventArgs e)
		{
			bhelp = false;
			isInMainManu = true;
		}
	}
}
