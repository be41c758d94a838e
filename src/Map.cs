/*
 * Draws a background texture stretched to 900 by 600 and turns a left-button press and release
 * inside that area into a click. Update compares the current and previous button state of the
 * shared mouse. A press inside sets bPress, a later release inside with bPress set fires OnClick,
 * and leaving the area clears bPress.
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
    class Map
    {
        private readonly MyMouse mouse = GlobalInfo.mouse;
        private Texture2D texture;
        private Vector2 position;
        private int width, height;
        Animation animation;
        AnimationPlayer sprite;
        Rectangle backRec;

        public EventHandler OnClick
        {
            get { return onClick; }
            set { onClick = value; }
        }
        EventHandler onClick = null;


        bool bPress = false;
        public Map(Texture2D texture, Vector2 position)
        {
            this.position = position;
            this.texture = texture;

            width = 900;
            height = 600;
            // backRec is drawn at (0,0) while the hit test uses position, so the drawing and the
            // click area line up only when position is (0,0).
            backRec = new Rectangle(0, 0, width, height);
            animation = new Animation(texture, 0.1f, true);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, backRec, Color.White);
        }

        public void Update(GameTime gameTime)
        {
            sprite.PlayAnimation(animation);
            if (IsInDistrict(mouse.Position))
            {
                if (mouse.curLeftState == MyMouseState.LeftButtonPressed &&
                    mouse.preLeftState == MyMouseState.LeftButtonReleased)
                {
                    bPress = true;
                }
                else if (mouse.curLeftState == MyMouseState.LeftButtonReleased &&
                    mouse.preLeftState == MyMouseState.LeftButtonPressed)
                {
                    if (bPress)
                    {
                        bPress = false;
                        // OnClick receives this Map as the sender and null as the event arguments.
                        if (OnClick != null) OnClick(this, null);
                    }
                }
            }
            else
            {
                // Leaving the area cancels a pending press, so pressing, dragging out and back in,
                // then releasing does not click.
                bPress = false;
            }
        }

        public bool IsInDistrict(Vector2 point)
        {
            // The strict comparisons leave the edges out: with position (0,0), a point at X 0 or X
            // 900 is outside.
            if (point.X < this.position.X + width && point.X > this.position.X && point.Y < this.position.Y + height && point.Y > this.position.Y)
            {
                return true;
            }
            return false;
        }



    }
}
