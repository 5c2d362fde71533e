// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D resources): a texture keeps its
// levels in memory as 32-bit A8R8G8B8 pixels (blue in the low byte), so code that locks a level
// reads and writes real pixel data.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// A resource that belongs to a device.
    /// </summary>
    public abstract class Resource : IDisposable
    {
        private readonly Device _device;
        private bool _disposed;

        protected Resource(Device device)
        {
            _device = device;
        }

        public Device Device
        {
            get { return _device; }
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public virtual void Dispose()
        {
            _disposed = true;
        }
    }

    /// <summary>
    /// Size of a texture level.
    /// </summary>
    public struct SurfaceDescription
    {
        private readonly int _width;
        private readonly int _height;

        internal SurfaceDescription(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }
    }

    /// <summary>
    /// Texture with a chain of levels, each half the size of the one before.
    /// </summary>
    public class Texture : Resource
    {
        private int[][] _levels;
        private readonly int _width;
        private readonly int _height;
        private readonly GCHandle[] _locks;

        /// <summary>
        /// A <paramref name="levels"/> of 0 makes the whole chain down to 1x1.
        /// </summary>
        public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool)
            : base(device)
        {
            if (width <= 0 || height <= 0)
                throw new InvalidCallException("Texture size " + width + "x" + height);
            _width = width;
            _height = height;

            int fullChain = 1;
            while ((width >> fullChain) > 0 || (height >> fullChain) > 0)
                fullChain++;
            if (levels <= 0 || levels > fullChain)
                levels = fullChain;

            _levels = new int[levels][];
            for (int i = 0; i < levels; i++)
                _levels[i] = new int[LevelWidth(i) * LevelHeight(i)];
            _locks = new GCHandle[levels];
        }

        public int LevelCount
        {
            get { return _levels.Length; }
        }

        public SurfaceDescription GetLevelDescription(int level)
        {
            CheckLevel(level);
            return new SurfaceDescription(LevelWidth(level), LevelHeight(level));
        }

        /// <summary>
        /// Hands out the pixels of a level, row after row, until UnlockRectangle.
        /// </summary>
        public GraphicsStream LockRectangle(int level, LockFlags flags)
        {
            CheckLevel(level);
            if (_locks[level].IsAllocated)
                throw new InvalidCallException("Level " + level + " is already locked");
            _locks[level] = GCHandle.Alloc(_levels[level], GCHandleType.Pinned);
            return new GraphicsStream(_locks[level].AddrOfPinnedObject());
        }

        public void UnlockRectangle(int level)
        {
            CheckLevel(level);
            if (!_locks[level].IsAllocated)
                throw new InvalidCallException("Level " + level + " is not locked");
            _locks[level].Free();
        }

        public override void Dispose()
        {
            for (int i = 0; i < _locks.Length; i++)
                if (_locks[i].IsAllocated)
                    _locks[i].Free();
            base.Dispose();
        }

        internal int LevelWidth(int level)
        {
            return Math.Max(1, _width >> level);
        }

        internal int LevelHeight(int level)
        {
            return Math.Max(1, _height >> level);
        }

        internal int[] LevelPixels(int level)
        {
            CheckLevel(level);
            return _levels[level];
        }

        private void CheckLevel(int level)
        {
            if (Disposed)
                throw new ObjectDisposedException("Texture");
            if (level < 0 || level >= _levels.Length)
                throw new InvalidCallException("Texture has no level " + level);
        }
    }

    /// <summary>
    /// Vertices of one vertex type, kept in a managed array.
    /// </summary>
    public class VertexBuffer : Resource
    {
        private readonly Array _vertices;
        private bool _locked;

        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
            : base(device)
        {
            _vertices = Array.CreateInstance(typeVertexType, numVerts);
        }

        /// <summary>
        /// Hands out the vertex array itself; what is written there stays in the buffer.
        /// </summary>
        public Array Lock(int offsetToLock, LockFlags flags)
        {
            if (_locked)
                throw new InvalidCallException("Vertex buffer is already locked");
            _locked = true;
            return _vertices;
        }

        public void Unlock()
        {
            if (!_locked)
                throw new InvalidCallException("Vertex buffer is not locked");
            _locked = false;
        }
    }

    /// <summary>
    /// Vertex layouts.
    /// </summary>
    public class CustomVertex
    {
        /// <summary>
        /// Screen-space vertex with a colour and one texture coordinate.
        /// </summary>
        public struct TransformedColoredTextured
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse | VertexFormats.Texture1;

            public float X;
            public float Y;
            public float Z;
            public float Rhw;
            public int Color;
            public float Tu;
            public float Tv;

            public TransformedColoredTextured(float xvalue, float yvalue, float zvalue, float rhwvalue, int c, float u, float v)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Rhw = rhwvalue;
                Color = c;
                Tu = u;
                Tv = v;
            }
        }
    }

    /// <summary>
    /// Colour with float components from 0 to 1.
    /// </summary>
    public struct ColorValue
    {
        private float _red;
        private float _green;
        private float _blue;
        public float Alpha;

        public ColorValue(float r, float g, float b, float a)
        {
            _red = r;
            _green = g;
            _blue = b;
            Alpha = a;
        }

        /// <summary>
        /// Packs the components, each clamped to 0..1, as 0xAARRGGBB.
        /// </summary>
        public int ToArgb()
        {
            return (ToByte(Alpha) << 24) | (ToByte(_red) << 16) | (ToByte(_green) << 8) | ToByte(_blue);
        }

        private static int ToByte(float value)
        {
            return (int)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255);
        }
    }
}
