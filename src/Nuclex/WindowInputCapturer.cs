using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameDemo;

namespace Nuclex
{
    /// <summary>
    /// Collects the characters typed into the game window; FontInput reads and marks them.
    /// </summary>
    public class WindowInputCapturer
    {
        public static List<Character> myCharacters = new List<Character>();

        public WindowInputCapturer(IntPtr windowHandle, Game game)
        {
            game.Window.TextInput += new EventHandler<TextInputEventArgs>(OnTextInput);
        }

        void OnTextInput(object sender, TextInputEventArgs e)
        {
            Character c = new Character();
            // The control keys' characterType values are their character codes.
            if (e.Character == '\b' || e.Character == '\t' || e.Character == '\r' || e.Character == (char)27)
                c.CharaterType = (characterType)e.Character;
            else if (!char.IsControl(e.Character))
            {
                c.CharaterType = characterType.Char;
                c.Chars = e.Character;
            }
            else
                return;
            myCharacters.Add(c);
        }
    }
}
