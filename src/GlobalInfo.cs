using System;
using System.Collections;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    /// <summary>
    /// Content, mouse, network objects and players shared by every part of the game.
    /// </summary>
    class GlobalInfo
    {
        public const int nPlayer = 3;
        public const int buildCardNum = 3;
        public const int actionCardNum = 3;

        public static ContentManager content;
        public static MyMouse mouse;
        public static Player player;
        /// <summary>
        /// nPlayer players; index 0 is always the local player.
        /// </summary>
        public static ArrayList playerList;
        public static bool bCreatePlayer;
        public static TcpServer server;
        public static CTcpClient client;
        public static Map map;
        public static OperatingBoard operatingBoard;
        public static Texture2D[] texture_card;
        public static Texture2D[] texture_littlecard;
        public static SoundEffect buttonClickSound;
        public static District[] districts;

        /// <summary>
        /// Content comes first: MyMouse, MyButton, Map and OperatingBoard read it in their field
        /// initialisers. OperatingBoard also reads the card textures, so it comes last.
        /// </summary>
        public static void init(IServiceProvider serviceProvider)
        {
            content = new ContentManager(serviceProvider, "Content");
            mouse = new MyMouse();
            bCreatePlayer = false;
            server = null;
            client = null;

            texture_card = new Texture2D[9];
            texture_littlecard = new Texture2D[9];
            for (int i = 0; i < 9; i++)
            {
                texture_card[i] = content.Load<Texture2D>("card/card" + (i + 1));
                texture_littlecard[i] = content.Load<Texture2D>("little card/card" + (i + 1));
            }
            using (Stream stream = TitleContainer.OpenStream("Content/click.wav"))
                buttonClickSound = SoundEffect.FromStream(stream);

            // The protocol never sends the other players' names, so they keep these.
            Texture2D texture_player = content.Load<Texture2D>("player");
            playerList = new ArrayList();
            for (int i = 0; i < nPlayer; i++)
            {
                Player newPlayer = new Player(texture_player, 0);
                newPlayer.name = i == 0 ? string.Empty : "Opponent " + i;
                playerList.Add(newPlayer);
            }
            player = (Player)playerList[0];

            // Step4 reads 30 lands; owner -1 marks a land that nobody owns yet.
            Texture2D texture_district = content.Load<Texture2D>("district");
            districts = new District[30];
            for (int i = 0; i < districts.Length; i++)
                districts[i] = new District(i, -1, texture_district, new Attribute());

            map = new Map(content.Load<Texture2D>("map"), Vector2.Zero);
            operatingBoard = new OperatingBoard();
        }
    }
}
