// Stand-in for the SpriteFontX library, which no registry serves: only the members FontInput
// calls, handing the real work to FontStashSharp with DejaVu Sans at the given size.
using System.IO;
using FontStashSharp;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFontX
    {
        const string fontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        internal SpriteFontBase font;

        /// <summary>
        /// The font name is not looked up: every SpriteFontX draws with DejaVu Sans.
        /// </summary>
        public SpriteFontX(string fontName, float size, GraphicsDeviceManager graphics)
        {
            FontSystem fontSystem = new FontSystem();
            fontSystem.AddFont(File.ReadAllBytes(fontFile));
            font = fontSystem.GetFont(size);
        }

        /// <summary>
        /// Makes the glyphs of the text ready before it is drawn.
        /// </summary>
        public void AddText(string text)
        {
            font.MeasureString(text);
        }
    }

    public static class SpriteFontXExtensions
    {
        public static void DrawStringX(this SpriteBatch spriteBatch, SpriteFontX font, string text, Vector2 position, Color color)
        {
            font.font.DrawText(spriteBatch, text, position, color);
        }
    }
}
