/*
 * Tracks the mouse cursor each frame. Update copies the position from Mouse.GetState, moves the
 * current button states into the previous ones and records the new ones, so callers can tell
 * presses from releases by comparing pre and cur. The cursor texture switches between the pressed
 * and released arrows with the left button, and Draw renders it at the cursor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace GameDemo
{
    public class MyMouse
    {
        readonly ContentManager content = GlobalInfo.content;

        private Texture2D texture;
        private Texture2D texture_press;
        private Texture2D texture_release;

        /// <summary>
        /// Both start released, so the first frame with a button down reads as a fresh press.
        /// </summary>
        public MyMouseState preLeftState = MyMouseState.LeftButtonReleased;
        public MyMouseState curLeftState = MyMouseState.LeftButtonReleased;

        public MyMouseState preRightState = MyMouseState.RightButtonReleased;
        public MyMouseState curRightState = MyMouseState.RightButtonReleased;

        MouseState mouseState;
        Vector2 position;
        public Vector2 Position
        {
            get { return position; }
        }

        public MyMouse()
        {
            position = Vector2.Zero;
            texture_press = content.Load<Texture2D>("Arrow_Down");
            texture_release = content.Load<Texture2D>("Arrow");
            texture = texture_release;
        }

        public void Update(GameTime gameTime)
        {
            mouseState = Mouse.GetState();
            position.Y = mouseState.Y;
            position.X = mouseState.X;

            // This copy must run before the new states are read; otherwise pre and cur would
            // always match.
            preLeftState = curLeftState;
            preRightState = curRightState;

            if (mouseState.LeftButton.Equals(ButtonState.Pressed))
            {
                texture = texture_press;
                curLeftState = MyMouseState.LeftButtonPressed;
            }
            if (mouseState.LeftButton.Equals(ButtonState.Released))
            {
                texture = texture_release;
                curLeftState = MyMouseState.LeftButtonReleased;
            }
            if (mouseState.RightButton.Equals(ButtonState.Pressed))
            {
                curRightState = MyMouseState.RightButtonPressed;
            }
            if (mouseState.RightButton.Equals(ButtonState.Released))
            {
                curRightState = MyMouseState.RightButtonReleased;
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Origin (5, 6) puts that texture pixel on the mouse position instead of the top-left
            // corner.
            spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(5,6), 1, SpriteEffects.None, 0);
        }

    }
}
