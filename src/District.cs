/*
 * A district is a rectangular map tile with an owner ID, an attribute set, and money and ecology
 * values, and it draws itself through an animation built from its texture. Its hit box is the
 * texture's size placed at position, and setTexture keeps the animation's texture in step with the
 * stored one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Utility;

namespace GameDemo
{
    class District
    {
        public int ownerID;
        public Attribute attribute;
        public int moneyValue;
        public int ecologyValue;

        private int landID;

        private Animation animation;
        public System.Collections.ArrayList area;
        public Vector2 position;
        private AnimationPlayer sprite;
        public Texture2D texture;
        private int width;
        private int height;

        /// <summary>
        /// Width and height are taken from the texture once here, and setTexture does not change
        /// them, so hit tests keep the first texture's size.
        /// </summary>
        public District(int landID, int ownerID, Texture2D texture, Attribute attribute)
        {
            this.landID = landID;
            this.ownerID = ownerID;
            this.texture = texture;
            this.attribute = attribute;
            animation = new Animation(texture, 0.1f, true);
            width = texture.Width;
            height = texture.Height;
            initArea();
        }

        private void initArea()
        {

        }

        public bool isInDistrict(Vector2 point)
        {
            // Edges are exclusive: with position (10,10) and a 20x20 texture, X=10 and X=30 fall
            // outside while X=11 is inside.
            if (point.X < position.X + width && point.X > position.X && point.Y < position.Y + height && point.Y > position.Y)
            {
                return true;
            }
            else
                return false;

        }

        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            animation.Texture = texture;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.Draw(gameTime, spriteBatch, position, SpriteEffects.None);
        }

        public void Update(GameTime gameTime)
        {
            sprite.PlayAnimation(animation);
        }
    }
}
