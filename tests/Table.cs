using System;
using System.Collections;
using System.Reflection;
using GameDemo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GameDemo.Tests
{
    /// <summary>
    /// Three copies of the game in one process: one Game1 for the content, the program's server,
    /// and for each copy its own player list, map, card buttons, client and MainGame. Enter puts a
    /// copy's objects into GlobalInfo, where the game's classes look for them.
    /// </summary>
    class Table : IDisposable
    {
        public class Copy
        {
            public Player player;
            public ArrayList playerList;
            public Map map;
            public OperatingBoard board;
            public CTcpClient client;
            public MainGame mainGame;

            public void Enter()
            {
                GlobalInfo.player = player;
                GlobalInfo.playerList = playerList;
                GlobalInfo.map = map;
                GlobalInfo.operatingBoard = board;
                GlobalInfo.client = client;
            }

            public object Get(string path)
            {
                object obj = mainGame;
                foreach (string name in path.Split('.'))
                    obj = obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(obj);
                return obj;
            }

            /// <summary>
            /// A button of one of the game's lists, clicked as MyButton.Update would.
            /// </summary>
            public void Click(string list, int index)
            {
                Enter();
                MyButton button = (MyButton)((ArrayList)Get(list))[index];
                if (button.OnClick != null)
                    button.OnClick(button, null);
            }

            public Player Other(int id)
            {
                foreach (Player p in playerList)
                    if (p.id == id) return p;
                return null;
            }
        }

        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
        public static readonly GameTime EndOfCountdown = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(31));

        public Game1 game;
        public Copy[] copies = new Copy[3];

        public Table()
        {
            Environment.SetEnvironmentVariable("GAMEDEMO_BROADCAST_ADDRESS", "127.0.0.1");
            game = new Game1();
            game.RunOneFrame();
            Game1.isLogined = false;
            TcpServer.instance = null;
            TcpServer.getInstance().run();
            for (int k = 0; k < 3; k++)
            {
                Copy copy = new Copy();
                copy.player = new Player();
                copy.player.name = "Copy" + k;
                copy.playerList = new ArrayList();
                copy.playerList.Add(copy.player);
                for (int i = 1; i < GlobalInfo.nPlayer; i++)
                {
                    Player other = new Player();
                    other.name = "Opponent " + i;
                    copy.playerList.Add(other);
                }
                copy.map = new Map(GlobalInfo.content.Load<Texture2D>("map"), Vector2.Zero);
                copy.Enter();
                copy.board = new OperatingBoard();
                copy.client = new CTcpClient();
                copy.Enter();
                Assert.True(copy.client.ConnectToServer(CTcpClient.GetIP()));
                copy.mainGame = new MainGame(game);
                copies[k] = copy;
            }
            NetworkTests.WaitForReady();
            Run(Frame, () => Array.TrueForAll(copies, c => c.Get("gameFlow") != null));
        }

        /// <summary>
        /// Updates every copy in turn, one frame each, until the condition holds.
        /// </summary>
        public void Run(GameTime gameTime, Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!until())
            {
                Assert.True(DateTime.Now < end, "timed out");
                foreach (Copy copy in copies)
                {
                    copy.Enter();
                    copy.mainGame.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Runs every copy until all of them are in that phase.
        /// </summary>
        public void RunTo(GameFlow.GameFlowState state, GameTime gameTime)
        {
            Run(gameTime, () => Array.TrueForAll(copies, c => ((GameFlow)c.Get("gameFlow")).nStatus == state));
        }

        /// <summary>
        /// A few frames for every copy, so the messages sent so far are read.
        /// </summary>
        public void Settle()
        {
            int n = 0;
            Run(Frame, () => n++ >= 20);
        }

        public void Dispose()
        {
            foreach (Copy copy in copies)
                if (copy != null)
                    copy.client.stopSocket();
            TcpServer.instance.CloseServer();
            game.Dispose();
        }
    }
}
