/*
 * Loads Direct3D textures from a file or a stream, preferring a DXT compressed format. Each public
 * overload fills in defaults and hands over to a full overload. The full overload asks the
 * hardware device on adapter 0 which DXT formats it supports for textures in the current display
 * format. It loads with the first format found, and if none is supported it loads in the image's
 * own format.
 */
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Texture = Microsoft.DirectX.Direct3D.Texture;

namespace MissionEditor.Utils
{
    public static class TexLoaderTools
    {
        /// <summary>
        /// Formats are tried in this order, from Dxt5 down to Dxt1, and the first one the device
        /// supports is used.
        /// </summary>
        static readonly Format[] _recommendedFormats = new Format[] {Format.Dxt5, Format.Dxt4, Format.Dxt3, Format.Dxt2, Format.Dxt1};

        public static Texture FromFileDxt(Device device, string fileName)
        {
            return FromFileDxt(device, fileName, 1);
        }

        public static Texture FromFileDxt(Device device, string fileName, int mipMapLevels)
        {
            // Mip levels are filtered linearly only when more than one level is requested. With
            // the default of 1, only the top level exists and no mip filter is used.
            Filter filter = mipMapLevels > 1 ? Filter.Linear : Filter.None;

            foreach (var fmt in _recommendedFormats)
            {
                // Support is checked against the device's current display mode format for a
                // texture with no special usage.
                var compressed = Manager.CheckDeviceFormat(0, DeviceType.Hardware, device.DisplayMode.Format, Usage.None,
                                                           ResourceType.Textures, fmt);

                if (compressed)
                    return TextureLoader.FromFile(device, fileName, 0, 0, mipMapLevels, Usage.None, fmt, Pool.Managed,
                                                  Filter.Linear, filter, 0);
            }


            // With format 0 (Unknown), D3DX keeps the image file's own format. The colour key of 0
            // disables colour keying.
            return TextureLoader.FromFile(device, fileName, 0, 0, mipMapLevels, Usage.None, 0, Pool.Managed, Filter.Linear,
                                          filter, 0);
        }

        public static Texture FromStreamDxt(Device device, Stream stream)
        {
            return FromStreamDxt(device, stream, 1);
        }

        public static Texture FromStreamDxt(Device device, Stream stream, int mipMapLevels)
        {
            return FromStreamDxt(device, stream, mipMapLevels, 0, 0);
        }

        /// <summary>
        /// A width and height of 0, as passed by the shorter overloads, make D3DX take the
        /// dimensions from the image.
        /// </summary>
        public static Texture FromStreamDxt(Device device, Stream stream, int mipMapLevels, int width, int height)
        {
	        Filter filter = mipMapLevels > 1 ? Filter.Linear : Filter.None;

            foreach (var fmt in _recommendedFormats)
            {
                var compressed = Manager.CheckDeviceFormat(0, DeviceType.Hardware, device.DisplayMode.Format, Usage.None,
                                                           ResourceType.Textures, fmt);

                if (compressed)
                    return TextureLoader.FromStream(device, stream, width, height, mipMapLevels, Usage.None, fmt,
                                                    Pool.Managed, Filter.Linear, filter, 0);
            }

            return TextureLoader.FromStream(device, stream, width, height, mipMapLevels, Usage.None, 0,
                                            Pool.Managed, Filter.Linear, filter, 0);
        }

    }
}
