using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// Draws text in one font through the game's sprite batch.
    /// </summary>
    public class TextRenderer
    {
        private string _fontAssetName;
        private SpriteFont _font;
        private SpriteBatch _spriteBatch;

        public TextRenderer(string fontAssetName)
        {
            _fontAssetName = fontAssetName;
        }

        public void LoadContent(ContentManager contentManager, SpriteBatch spriteBatch)
        {
            _font = contentManager.Load<SpriteFont>(_fontAssetName);
            _spriteBatch = spriteBatch;
        }

        public void DrawString(string text, Vector2 position, Color color)
        {
            _spriteBatch.Begin();
            _spriteBatch.DrawString(_font, text, position, color);
            _spriteBatch.End();
        }

        /// <summary>
        /// The text's middle, as the font measures it, falls on position.
        /// </summary>
        public void DrawStringCentered(string text, Vector2 position, Color color)
        {
            DrawString(text, position - _font.MeasureString(text) / 2, color);
        }
    }
}
