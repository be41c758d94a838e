/*
 * Tracks which Animation is playing and which frame it is on, and advances and draws that frame.
 * PlayAnimation switches only when it is given a different animation, and resets the frame and
 * timer when it does. Draw adds the elapsed time, steps one frame once the time passes FrameTime,
 * then draws that frame's slice of the texture.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    struct AnimationPlayer
    {
        Animation animation;

        int frameIndex;
        float time;

        public Animation Animation
        {
            get { return animation; }
        }

        public int FrameIndex
        {
            get { return frameIndex; }
        }

        public Vector2 Origin
        {
            get
            {
                return new Vector2(0, 0);
            }

        }

        public void PlayAnimation(Animation animation)
        {
            // Passing the animation that is already playing returns early, so its frame and timer
            // are kept. Map calls this on every update, so the early return matters.
            if (this.Animation == animation)
                return;

            this.animation = animation;

            this.frameIndex = 0;
            this.time = 0.0f;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position,
            SpriteEffects spriteEffects)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process passing time.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Draw advances at most one frame per call. Subtracting FrameTime carries the leftover
            // time into the next call.
            if (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                if (Animation.IsLooping)
                {
                    // A looping animation wraps around: with FrameCount 4, frame 3 goes back to 0.
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                }
                else
                {
                    // A non-looping animation stays on its last frame.
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Width, 0, Animation.Texture.Width, Animation.Texture.Height);

            // Draw the current frame.
            spriteBatch.Draw(Animation.Texture, position, source, Color.White, 0.0f, Origin, 1.0f, spriteEffects, 0.0f);
        }

    }
}
