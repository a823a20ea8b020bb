// Stand-in for the host: ReLogic's assets and font, as the mod reads them.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ReLogic.Content
{
    /// <summary>A lazily loaded asset: Value is there only once the game has loaded it.</summary>
    public class Asset<T> where T : class
    {
        private readonly T _value;

        public bool IsLoaded { get; internal set; }
        public T Value => IsLoaded ? _value : null;

        public Asset(T value, bool loaded)
        {
            _value = value;
            IsLoaded = loaded;
        }
    }
}

namespace ReLogic.Graphics
{
    /// <summary>A font whose every character has the same width.</summary>
    public class DynamicSpriteFont
    {
        public const float CharacterWidth = 10f;
        public const float LineHeight = 22f;

        public Vector2 MeasureString(string text) => new Vector2(text.Length * CharacterWidth, LineHeight);
    }

    public static class DynamicSpriteFontExtensionMethods
    {
        public static void DrawString(this SpriteBatch spriteBatch, DynamicSpriteFont font, string text, Vector2 position, Color color) =>
            spriteBatch.Record($"\"{text}\"", position, font.MeasureString(text), null, color);
    }
}
