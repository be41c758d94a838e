/*
 * Implements a clickable image button that polls the shared mouse each Update and fires OnClick
 * when the left button is pressed and then released while over it. The shown texture switches
 * between a release image and an optional press image, and falls back to the release image when no
 * press image is set. Disabling or hiding the button resets it to the release image and stops
 * input handling. Scaling resizes both the drawn image and the hit box.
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
    class MyButton
    {
        private MyMouse mouse = GlobalInfo.mouse;

        private Vector2 size;
        private Texture2D texture = null;
        private Texture2D release_texture = null;
        public Texture2D Release_Texture
        {
            get
            {
                return release_texture;
            }
            set
            {
                this.release_texture = value;
                // The new release image is shown at once only while the left button is up, and
                // otherwise appears at the next release over the button.
                if (MyMouseState.LeftButtonReleased == mouse.curLeftState)
                    this.texture = release_texture;
            }
        }
        private Texture2D press_texture = null;
        public Texture2D Press_Texture
        {
            get
            {
                return press_texture;
            }
            set
            {
                this.press_texture = value;
                if (MyMouseState.LeftButtonPressed == mouse.curLeftState)
                    this.texture = press_texture == null ? release_texture : press_texture;
            }
        }
        public Vector2 position = Vector2.Zero;
        private float scall = 1;
        public float Scall
        {
            get
            {
                return scall;
            }
            set
            {
                this.scall = value;
                // The hit box is recomputed from the release image, so scale 2 on a 40x20 image
                // gives an 80x40 area. A release texture must therefore exist before Scall is set.
                size.X = release_texture.Width * scall;
                size.Y = release_texture.Height * scall;
            }
        }
        private EventHandler onClick = null;
        public EventHandler OnClick
        {
            get
            {
                return onClick;
            }
            set
            {
                this.onClick = value;
            }
        }
        /// <summary>
        /// Records that a press began over this button; a click is reported only for a release that
        /// follows such a press.
        /// </summary>
        private bool bPress = false;
        private bool bEnable = true;
        public bool IsEnable
        {
            set
            {
                bEnable = value;
                if (!bEnable)
                {
                    texture = release_texture;
                }
            }
            get
            {
                return bEnable;
            }
        }
        private bool bHide = false;
        public bool IsHide
        {
            set
            {
                bHide = value;
                if (bHide)
                {
                    texture = release_texture;
                }
            }
            get
            {
                return bHide;
            }
        }

        public MyButton(Texture2D release_texture)
            : this(release_texture, null)
        {
        }

        public MyButton(Texture2D release_texture, Texture2D press_texture)
        {
            this.release_texture = release_texture;
            this.press_texture = press_texture;
            texture = release_texture;

            size = new Vector2(release_texture.Width, release_texture.Height);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!bHide && null != texture)
                spriteBatch.Draw(texture, position, new Rectangle(0, 0, texture.Width, texture.Height), Color.White, 0, new Vector2(0, 0), scall, SpriteEffects.None, 0);
        }

        public void Update(GameTime gameTime)
        {
            // Disabled or hidden buttons ignore the mouse entirely and so never fire OnClick.
            if (!bEnable || bHide)
                return;

            if (IsInDistrict(mouse.Position))
            {
                // Comparing the current and previous mouse states catches the press only on the
                // frame the button goes down, not on every frame it is held.
                if (MyMouseState.LeftButtonPressed == mouse.curLeftState && MyMouseState.LeftButtonReleased == mouse.preLeftState)
                {
                    //鼠标左键点击
                    texture = press_texture == null ? release_texture : press_texture;
                    bPress = true;
                }
                else if (MyMouseState.LeftButtonReleased == mouse.curLeftState && MyMouseState.LeftButtonPressed == mouse.preLeftState)
                {
                    //鼠标左键弹起
                    texture = release_texture;
                    // Without this check, a press that started elsewhere and was released here
                    // would count as a click.
                    if (bPress)
                    {
                        bPress = false;
                        GlobalInfo.buttonClickSound.Play();
                        if (OnClick != null)
                            OnClick(this, null);
                    }
                }   //鼠标左键弹起
            }
            else
            {
                // Moving off the button while it is pressed cancels the click: the image reverts,
                // and the later release will not fire OnClick.
                if (bPress)
                {
                    texture = release_texture;
                    bPress = false;
                }
            }
        }

        public bool IsInDistrict(Vector2 position)
        {
            // Edges are exclusive, so a point exactly on position is outside.
            if(position.X > this.position.X && position.X < this.position.X + this.size.X &&
                position.Y > this.position.Y && position.Y < this.position.Y + this.size.Y)
                return true;
            return false;
        }
    }
}
