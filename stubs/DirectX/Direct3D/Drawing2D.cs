// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D Sprite, Line and Font): they keep
// their settings, check that batches are begun and ended in pairs, and draw nothing. Font measures
// text with GDI+ so layout code gets real sizes.
using System;
using System.Drawing;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// Draws textured rectangles in screen space.
    /// </summary>
    public class Sprite : IDisposable
    {
        private readonly Device _device;
        private bool _begun;
        private bool _disposed;

        public Sprite(Device device)
        {
            _device = device;
        }

        public Matrix Transform { get; set; }

        public void Begin(SpriteFlags flags)
        {
            if (_begun)
                throw new InvalidCallException("Sprite.Begin called twice");
            _begun = true;
        }

        public void Draw(Texture srcTexture, Rectangle srcRectangle, Vector3 center, Vector3 position, Color color)
        {
            if (!_begun)
                throw new InvalidCallException("Sprite.Draw outside Begin/End");
            if (srcTexture == null)
                throw new InvalidCallException("Sprite.Draw without a texture");
        }

        public void End()
        {
            if (!_begun)
                throw new InvalidCallException("Sprite.End without Begin");
            _begun = false;
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Draws lines in screen space.
    /// </summary>
    public class Line : IDisposable
    {
        private readonly Device _device;
        private bool _begun;
        private bool _disposed;

        public Line(Device device)
        {
            _device = device;
            Width = 1;
            Pattern = -1;
            PatternScale = 1;
        }

        public Device Device
        {
            get { return _device; }
        }

        public float Width { get; set; }

        public int Pattern { get; set; }

        public float PatternScale { get; set; }

        public void Begin()
        {
            if (_begun)
                throw new InvalidCallException("Line.Begin called twice");
            _begun = true;
        }

        /// <summary>
        /// Draws a strip through the points; it may also be called outside Begin/End.
        /// </summary>
        public void Draw(Vector2[] vertexList, Color color)
        {
            if (vertexList == null)
                throw new InvalidCallException("Line.Draw without points");
        }

        public void End()
        {
            if (!_begun)
                throw new InvalidCallException("Line.End without Begin");
            _begun = false;
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Properties of a font.
    /// </summary>
    public struct FontDescription
    {
        private readonly int _height;

        internal FontDescription(int height)
        {
            _height = height;
        }

        /// <summary>
        /// Line height in pixels.
        /// </summary>
        public int Height
        {
            get { return _height; }
        }
    }

    /// <summary>
    /// Draws text; sizes come from the GDI+ font it was made from.
    /// </summary>
    public class Font : IDisposable
    {
        private readonly Device _device;
        private readonly System.Drawing.Font _font;
        private readonly Bitmap _measureBitmap = new Bitmap(1, 1);
        private readonly Graphics _measureGraphics;
        private bool _disposed;

        public Font(Device device, System.Drawing.Font font)
        {
            _device = device;
            _font = font;
            _measureGraphics = Graphics.FromImage(_measureBitmap);
        }

        public FontDescription Description
        {
            get { return new FontDescription(_font.Height); }
        }

        /// <summary>
        /// Returns the height of the text.
        /// </summary>
        public int DrawText(Sprite sprite, string text, int x, int y, Color color)
        {
            return Measure(text).Height;
        }

        /// <summary>
        /// The rectangle the text takes, with its top-left corner at (0, 0).
        /// </summary>
        public Rectangle MeasureString(Sprite sprite, string text, DrawTextFormat format, Color color)
        {
            return new Rectangle(Point.Empty, Measure(text));
        }

        private Size Measure(string text)
        {
            if (_disposed)
                throw new ObjectDisposedException("Font");
            return Size.Ceiling(_measureGraphics.MeasureString(text ?? string.Empty, _font));
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _measureGraphics.Dispose();
                _measureBitmap.Dispose();
                _disposed = true;
            }
        }
    }
}
