/*
 * A countdown in seconds, drawn in red. StartTiming sets a positive duration, Update subtracts
 * elapsed game time each frame and sets IsEnd once the time drops below zero, and Draw shows the
 * whole seconds left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class CountDown
    {
        bool bEnd = true;
        double time;
        public Vector2 position;
        SpriteFont font;

        public bool IsEnd
        {
            get { return bEnd; }
        }

        public CountDown(GameFlow gameFlow, Vector2 position)
        {
            time = 0;
            this.position = position;
            font = GlobalInfo.content.Load<SpriteFont>("Timing");
        }

        public void Update(GameTime gameTime)
        {
            if (time < 0 || bEnd)
                return;
            time -= gameTime.ElapsedGameTime.TotalSeconds;
            if (time < 0)
                bEnd = true;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Casting truncates, so 2.7 s shows "2" and the last fraction of a second shows "0".
            spriteBatch.DrawString(font, ((int)time).ToString(), position, Color.Red);
        }

        /// <summary>
        /// A duration of zero or less is ignored and leaves the current state as it is.
        /// </summary>
        public void StartTiming(double time)
        {
            if (time > 0)
            {
                this.time = time;
                bEnd = false;
            }
        }


    }
}
