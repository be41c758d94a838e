/*
 * Hosts the game loop on a 900 by 700 back buffer and picks one of three screens on each frame.
 * Name entry shows while GlobalInfo.bCreatePlayer is false, the CLogin menu until isLogined is
 * set, and then MainGame. LoadContent builds those screens and initializes GlobalInfo, so it must
 * run before the first Update. The game exits on gamepad Back or when isExited is raised, and
 * UnloadContent closes GlobalInfo.server if one was created.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GameDemo
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public class Game1 : Microsoft.Xna.Framework.Game
	{
        /// <summary>
        /// Public and static so code outside this instance can move the game past the menu; Update
        /// and Draw read it on every frame.
        /// </summary>
        public static bool isLogined = false;
        /// <summary>
        /// Static for the same reason: the menu's exit button ends the game through it.
        /// </summary>
        public static bool isExited = false;

		GraphicsDeviceManager graphics;
		SpriteBatch spriteBatch;

		CLogin login;
		FontInput fontinput;

		SpriteFont spf;
		Texture2D gameIni;
		string inputHint;

		MainGame mainGame;

		public Game1()
		{
			graphics = new GraphicsDeviceManager(this);
			Content.RootDirectory = "Content";

			graphics.PreferredBackBufferFormat = SurfaceFormat.Bgr32;
			graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
			graphics.PreferredBackBufferWidth = 900;
			graphics.PreferredBackBufferHeight = 700;
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			// Static fields keep their values beyond any single Game1 instance, so both are
			// cleared before any screen is built.
			Game1.isLogined = false;
			Game1.isExited = false;
			// Initialized before the screens because classes such as Step1 copy GlobalInfo.content
			// and GlobalInfo.mouse in their field initializers.
			GlobalInfo.init(Services);
			mainGame = new MainGame(this);

			login = new CLogin(Services, graphics);
			fontinput = new FontInput(this, graphics);
			inputHint = "Please input your user name: ";
			spf = Content.Load<SpriteFont>("Font");
			gameIni = Content.Load<Texture2D>("GameIni");
		}

		protected override void UnloadContent()
		{
			if (GlobalInfo.server != null)
			{
				GlobalInfo.server.CloseServer();
			}
		}

		protected override void Update(GameTime gameTime)
		{

			if (GamePad.GetState(PlayerIndex.One).Buttons.Back ==
					ButtonState.Pressed)
				this.Exit();
			if (isExited)
				this.Exit();

			GlobalInfo.mouse.Update(gameTime);

			if (GlobalInfo.bCreatePlayer == false)
			{
				fontinput.Update(gameTime);
			}
			else
			{
				if (isLogined == false)
					login.Update(gameTime);
				else
				{
					mainGame.Update(gameTime);
				}
			}
			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);

			// One Begin and End pair wraps every screen, so each screen's Draw writes straight
			// into this batch.
			spriteBatch.Begin();
			if (GlobalInfo.bCreatePlayer == false)
			{
				spriteBatch.Draw(gameIni, new Vector2(0, 0), Color.White);
				spriteBatch.DrawString(spf, inputHint, new Vector2(0, 200), Color.White);
				fontinput.Draw(gameTime, spriteBatch);
			}
			else
			{
				if (isLogined == false)
				{
					spriteBatch.Draw(gameIni, new Vector2(0, 0), Color.White);
					login.Draw(gameTime, spriteBatch);
				}
				else
				{
					mainGame.Draw(gameTime, spriteBatch);
				}
				// Drawn after the active screen so the pointer lands on top within the batch.
				GlobalInfo.mouse.Draw(gameTime, spriteBatch);
			}

			spriteBatch.End();

			base.Draw(gameTime);
		}


	}
}
