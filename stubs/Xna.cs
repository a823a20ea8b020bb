// Stand-in for the host: the XNA types that the game hands the mod. Drawing is recorded, not rendered.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public static Vector2 Zero => new Vector2(0f, 0f);

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator *(Vector2 a, float scale) => new Vector2(a.X * scale, a.Y * scale);
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gives "X,Y WxH" here, while XNA's Rectangle.ToString gives {X:0 Y:0 Width:0 Height:0}.
        /// </summary>
        public override string ToString() => $"{X},{Y} {Width}x{Height}";
    }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)Math.Clamp(r, 0, 255);
            G = (byte)Math.Clamp(g, 0, 255);
            B = (byte)Math.Clamp(b, 0, 255);
            A = (byte)Math.Clamp(a, 0, 255);
        }

        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Yellow => new Color(255, 255, 0);
        public static Color Gold => new Color(255, 215, 0);
        public static Color Cyan => new Color(0, 255, 255);
        public static Color Aqua => new Color(0, 255, 255);
        public static Color LightCyan => new Color(224, 255, 255);

        /// <summary>Scales every channel, alpha included, as premultiplied colours do.</summary>
        public static Color operator *(Color color, float scale) =>
            new Color((int)(color.R * scale), (int)(color.G * scale), (int)(color.B * scale), (int)(color.A * scale));

        public static Color Lerp(Color from, Color to, float amount) => new Color(
            (int)(from.R + (to.R - from.R) * amount), (int)(from.G + (to.G - from.G) * amount),
            (int)(from.B + (to.B - from.B) * amount), (int)(from.A + (to.A - from.A) * amount));

        /// <summary>
        /// Gives hex RGBA text here, while XNA's Color.ToString gives the form {R:255 G:255 B:255
        /// A:255}.
        /// </summary>
        public override string ToString() => $"#{R:X2}{G:X2}{B:X2}{A:X2}";
    }

    /// <summary>The view transform; the stand-in never zooms, so it carries nothing.</summary>
    public struct Matrix
    {
    }

    /// <summary>
    /// Empty in this stub, while XNA's GameTime carries the elapsed and total game time.
    /// </summary>
    public class GameTime
    {
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Tab = 9
    }

    public struct KeyboardState
    {
        private readonly Keys[] _down;

        public KeyboardState(params Keys[] down)
        {
            _down = down;
        }

        public bool IsKeyDown(Keys key) => _down != null && Array.IndexOf(_down, key) >= 0;
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>A blank placeholder: only its name and size are known.</summary>
    public class Texture2D
    {
        public string Name { get; }
        public int Width { get; }
        public int Height { get; }

        public Texture2D(string name, int width, int height)
        {
            Name = name;
            Width = width;
            Height = height;
        }
    }

    public enum SpriteSortMode { Deferred }
    public enum SpriteEffects { None }

    public class BlendState
    {
        public static readonly BlendState AlphaBlend = new BlendState();
    }

    public class SamplerState
    {
    }

    public class DepthStencilState
    {
        public static readonly DepthStencilState None = new DepthStencilState();
    }

    public class RasterizerState
    {
    }

    public class Effect
    {
    }

    /// <summary>One recorded draw: a texture's name or a quoted string, where it went, its frame and colour.</summary>
    public record DrawCall(string What, Vector2 Position, Vector2 Size, Rectangle? Source, Color Color)
    {
        public override string ToString() =>
            $"{What} at {Position.X},{Position.Y} {Size.X}x{Size.Y}" + (Source is Rectangle frame ? $" frame {frame}" : "") + $" {Color}";
    }

    /// <summary>Records every draw between Begin and End instead of rendering it.</summary>
    public class SpriteBatch
    {
        public readonly List<DrawCall> Drawn = new List<DrawCall>();
        private bool _begun;

        public void Begin(SpriteSortMode sortMode = SpriteSortMode.Deferred, BlendState blendState = null, SamplerState samplerState = null,
            DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null, Effect effect = null, Matrix transformMatrix = default)
        {
            if (_begun)
                throw new InvalidOperationException("End must be called before Begin is called again.");
            _begun = true;
        }

        public void End()
        {
            if (!_begun)
                throw new InvalidOperationException("Begin must be called before End.");
            _begun = false;
        }

        public void Draw(Texture2D texture, Rectangle destination, Color color) =>
            Record(texture?.Name, new Vector2(destination.X, destination.Y), new Vector2(destination.Width, destination.Height), null, color);

        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color) =>
            Draw(texture, position, source, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

        /// <summary>
        /// Rotation, effects and layerDepth are ignored in this stub. XNA turns the sprite by
        /// rotation about origin, flips it for effects and uses the depth when sorting. With a
        /// rotation of zero, both put the top-left corner at position minus origin times scale.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            ArgumentNullException.ThrowIfNull(texture);
            Vector2 size = source is Rectangle frame ? new Vector2(frame.Width, frame.Height) : new Vector2(texture.Width, texture.Height);
            Record(texture.Name, position - origin * scale, size * scale, source, color);
        }

        internal void Record(string what, Vector2 position, Vector2 size, Rectangle? source, Color color)
        {
            ArgumentNullException.ThrowIfNull(what);
            if (!_begun)
                throw new InvalidOperationException("Begin must be called before Draw.");
            Drawn.Add(new DrawCall(what, position, size, source, color));
        }
    }
}
