// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D): the enumerations and the members
// of them that the editor names, with the values of the Direct3D 9 constants.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public enum Usage
    {
        None = 0,
    }

    public enum Pool
    {
        Managed = 1,
        SystemMemory = 2,
    }

    /// <summary>
    /// Surface formats. Unknown (0) asks the texture loader to keep the format of the image.
    /// </summary>
    public enum Format
    {
        Unknown = 0,
        A8R8G8B8 = 21,
        Dxt1 = 0x31545844,
        Dxt2 = 0x32545844,
        Dxt3 = 0x33545844,
        Dxt4 = 0x34545844,
        Dxt5 = 0x35545844,
    }

    [Flags]
    public enum Filter
    {
        None = 1,
        Linear = 3,
    }

    [Flags]
    public enum LockFlags
    {
        ReadOnly = 0x10,
        Discard = 0x2000,
    }

    [Flags]
    public enum SpriteFlags
    {
        DoNotModifyRenderState = 0x8,
        AlphaBlend = 0x10,
    }

    [Flags]
    public enum VertexFormats
    {
        Position = 0x2,
        Transformed = 0x4,
        Diffuse = 0x40,
        Texture1 = 0x100,
    }

    public enum TextureArgument
    {
        Diffuse = 0,
        TextureColor = 2,
    }

    public enum TextureOperation
    {
        SelectArg1 = 2,
    }

    public enum DeviceType
    {
        Hardware = 1,
    }

    [Flags]
    public enum CreateFlags
    {
        SoftwareVertexProcessing = 0x20,
    }

    [Flags]
    public enum ClearFlags
    {
        Target = 1,
    }

    public enum Cull
    {
        None = 1,
    }

    public enum Blend
    {
        SourceAlpha = 5,
        InvSourceAlpha = 6,
    }

    public enum SwapEffect
    {
        Discard = 1,
    }

    public enum PrimitiveType
    {
        TriangleStrip = 5,
    }

    public enum ImageFileFormat
    {
        Tga = 2,
    }

    [Flags]
    public enum DrawTextFormat
    {
        None = 0,
    }

    public enum ResourceType
    {
        Textures = 3,
    }
}
