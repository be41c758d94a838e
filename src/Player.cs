/*
 * Player record: id, name, owned land ids, card counts per type and card lists, plus a texture for
 * drawing and a hit test.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class Player
    {
        public int id;
        public string name;
        public int width;
        public int height;
        public Vector2 position;

        /// <summary>
        /// Fixed capacity of maxLandNum entries; ownLandNum counts how many leading slots hold
        /// owned land ids.
        /// </summary>
        public int[] ownLandIdArray = new int[Player.maxLandNum];
        public int ownLandNum = 0;

        /// <summary>
        /// One count per card type for the nine types DistributeCard deals; its SetRecvData adds
        /// dealt counts here.
        /// </summary>
        public int[] CardNum = new int[9];

        public ArrayList buildCardList = new ArrayList();
        public ArrayList actionCardList = new ArrayList();

        private Texture2D texture;

        Animation animation;
        AnimationPlayer sprite;

        /// <summary>
        /// Leaves texture, animation and size unset; the server builds its records this way, with
        /// only id and name.
        /// </summary>
        public Player()
        { }
        public Player(Texture2D texture, int id)
        {
            this.id = id;
            this.texture = texture;
            animation = new Animation(texture, 0.1f, true);
            width = texture.Width;
            height = texture.Height;
        }

        public const int maxLandNum = 50;

        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            animation.Texture = this.texture;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, Color.White);
        }

        public void Update(GameTime gameTime)
        {
        }

        public bool isInDistrict(Vector2 point)
        {
            // The edges are excluded, the same as in Card's hit test.
            if (point.X < position.X + width && point.X > position.X && point.Y < position.Y + height && point.Y > position.Y)
            {
                return true;
            }
            else
                return false;

        }
    }
}
