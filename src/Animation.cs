/*
 * Bundles a texture with a frame time and a looping flag. Only the texture can be replaced after
 * construction, and the frame sizes are read from whichever texture is current.
 */
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    class Animation
    {
        Texture2D texture;
        float frameTime;
        bool isLooping;

        public Texture2D Texture
        {
            get { return texture; }
            set { texture=value; }
        }

        public float FrameTime
        {
            get { return frameTime; }
        }

        public bool IsLooping
        {
            get { return isLooping; }
        }

        public int FrameCount
        {
            
            // FrameWidth is the whole texture width, so this divides the width by itself; a
            // 256-pixel-wide texture gives 1.
            get { return Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            get { return Texture.Width ; }
        }

        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            this.texture = texture;
            this.frameTime = frameTime;
            this.isLooping = isLooping;
        }
    }
}
