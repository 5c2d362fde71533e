// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D.Device and its settings): a device
// that needs no graphics card. It keeps the states it is given, checks that scenes are begun and
// ended in pairs, and draws nothing. Like the real device it resets itself when its window is
// resized, raising DeviceResizing and DeviceReset.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    /// <summary>
    /// Rendering device bound to a window.
    /// </summary>
    public class Device : IDisposable
    {
        private readonly Control _renderWindow;
        private readonly RenderStates _renderState = new RenderStates();
        private readonly TextureStates _textureState = new TextureStates();
        private PresentParameters[] _presentParameters;
        private Rectangle _scissorRectangle;
        private bool _inScene;
        private bool _disposed;

        public event EventHandler DeviceReset;
        public event CancelEventHandler DeviceResizing;

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
        {
            if (renderWindow == null)
                throw new InvalidCallException("renderWindow is null");
            _renderWindow = renderWindow;
            _presentParameters = presentationParameters;
            _scissorRectangle = renderWindow.ClientRectangle;
            _renderWindow.Resize += OnRenderWindowResize;
        }

        /// <summary>
        /// Takes the size of the window for the back buffer again and raises DeviceReset.
        /// </summary>
        public void Reset(params PresentParameters[] presentationParameters)
        {
            if (_inScene)
                throw new InvalidCallException("Reset inside BeginScene/EndScene");
            _presentParameters = presentationParameters;
            _scissorRectangle = _renderWindow.ClientRectangle;
            if (DeviceReset != null)
                DeviceReset(this, EventArgs.Empty);
        }

        private void OnRenderWindowResize(object sender, EventArgs e)
        {
            if (_disposed)
                return;
            CancelEventArgs args = new CancelEventArgs();
            if (DeviceResizing != null)
                DeviceResizing(this, args);
            if (!args.Cancel)
                Reset(_presentParameters);
        }

        public void BeginScene()
        {
            if (_inScene)
                throw new InvalidCallException("BeginScene called twice");
            _inScene = true;
        }

        public void EndScene()
        {
            if (!_inScene)
                throw new InvalidCallException("EndScene without BeginScene");
            _inScene = false;
        }

        public void Present()
        {
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void SetTexture(int stage, Texture texture)
        {
        }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            if (!_inScene)
                throw new InvalidCallException("DrawPrimitives outside BeginScene/EndScene");
        }

        public VertexFormats VertexFormat { get; set; }

        public RenderStates RenderState
        {
            get { return _renderState; }
        }

        public TextureStates TextureState
        {
            get { return _textureState; }
        }

        /// <summary>
        /// The whole back buffer, which has the size of the window's client area.
        /// </summary>
        public Rectangle ScissorRectangle
        {
            get { return _scissorRectangle; }
        }

        public DisplayMode DisplayMode
        {
            get { return new DisplayMode(Format.A8R8G8B8); }
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _renderWindow.Resize -= OnRenderWindowResize;
                _disposed = true;
            }
        }
    }

    /// <summary>
    /// How the device presents its back buffer.
    /// </summary>
    public class PresentParameters
    {
        public bool Windowed { get; set; }
        public SwapEffect SwapEffect { get; set; }
    }

    /// <summary>
    /// Render states of a device.
    /// </summary>
    public class RenderStates
    {
        public bool Lighting { get; set; }
        public Cull CullMode { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public bool ZBufferEnable { get; set; }
        public bool ColorVertex { get; set; }
    }

    /// <summary>
    /// The texture stages of a device, by index.
    /// </summary>
    public class TextureStates
    {
        private readonly TextureState[] _stages = new TextureState[8];

        public TextureState this[int index]
        {
            get
            {
                if (_stages[index] == null)
                    _stages[index] = new TextureState();
                return _stages[index];
            }
        }
    }

    /// <summary>
    /// Settings of one texture stage.
    /// </summary>
    public class TextureState
    {
        public TextureArgument ColorArgument1 { get; set; }
        public TextureArgument ColorArgument2 { get; set; }
        public TextureOperation ColorOperation { get; set; }
        public TextureArgument AlphaArgument1 { get; set; }
        public TextureOperation AlphaOperation { get; set; }
    }

    /// <summary>
    /// Display mode of the adapter.
    /// </summary>
    public struct DisplayMode
    {
        private readonly Format _format;

        internal DisplayMode(Format format)
        {
            _format = format;
        }

        public Format Format
        {
            get { return _format; }
        }
    }

    /// <summary>
    /// What the adapter supports.
    /// </summary>
    public static class Manager
    {
        /// <summary>
        /// Textures of this stand-in keep 32-bit A8R8G8B8 pixels, so that is the only format it
        /// accepts; compressed formats are refused and the loader keeps the image's own format.
        /// </summary>
        public static bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat)
        {
            return checkFormat == Format.A8R8G8B8;
        }
    }
}
