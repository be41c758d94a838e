/*
 * Turns characters captured from the game window into a typed player name, shown over an input
 * image. Update walks the shared capture list and handles each character not yet used: it appends
 * letters, adds spaces for Tab and removes the last character on BackSpace. On Enter it copies the
 * text into the player's name and sets the create-player flag. Draw shows the image with the
 * current text on top.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Nuclex;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class FontInput
    {
        WindowInputCapturer wic;
        SpriteFontX sfx;
        Texture2D inputtext;
        string showText = string.Empty;

        public FontInput(Game game, GraphicsDeviceManager graphics)
        {
            wic = new WindowInputCapturer(game.Window.Handle, game);
            sfx = new SpriteFontX("", 18f, graphics);
            inputtext = GlobalInfo.content.Load<Texture2D>("inputImage");
        }

        public void Update(GameTime gameTime)
        {
            List<Character> myList = WindowInputCapturer.myCharacters;
            foreach (Character c in myList)
            {
                // Each character is marked used after it is handled, so a later Update does not
                // apply it again. The list is static and is not cleared here.
                if (!c.IsUsed)
                {
                    if (c.CharaterType == characterType.Char)
                    {
                        sfx.AddText(c.Chars.ToString());
                        showText += c.Chars.ToString();

                    }
                    else if (c.CharaterType == characterType.Enter)
                    {
                        // Enter does not clear showText, so pressing Enter again sets the same
                        // name again.
                        GlobalInfo.player.name = showText;
                        GlobalInfo.bCreatePlayer = true;
                    }
                    else if (c.CharaterType == characterType.Tab)
                    {
                        // Tab adds four spaces.
                        showText += "    ";
                    }
                    else if (c.CharaterType == characterType.BackSpace)
                    {
                        showText = SubStringHelper.BackSpaceString(showText);
                    }
                    c.IsUsed = true;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(inputtext, new Vector2(250, 200), Color.White);
            spriteBatch.DrawStringX(sfx, showText, new Vector2(250, 200), Color.Black);
        }

    }

    /// <summary>
    /// The values match the key codes they name (8, 9, 13, 27), and Char, at 0, stands for any
    /// printable character. Update has no branch for Esc, so an Esc character is only marked used.
    /// </summary>
    public enum characterType
    {
        Char = 0,
        BackSpace = 8,
        Tab = 9,
        Enter = 13,
        Esc = 27,
    }
}
