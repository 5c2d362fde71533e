using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace MissionEditor.Controls
{
	/// <summary>
	/// Fills a WinForms ImageList with textures such as the editor's .tga icons, which
	/// System.Drawing cannot read: each one is loaded through Direct3D and copied into a bitmap.
	/// </summary>
	public class DxImageList
	{
		ImageList _imageList = new ImageList();

		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; }
		}

		/// <summary>
		/// Loads the texture at the list's image size and adds it. Returns its index, or -1 when
		/// it cannot be loaded (no render device yet, or a missing or bad file).
		/// </summary>
		public int AddTexture(string path)
		{
			Device device = MissionEditor.Utils.Resources.Device;
			if (device == null)
				return -1;

			try
			{
				Size size = _imageList.ImageSize;
				using (Texture tex = TextureLoader.FromFile(device, path, size.Width, size.Height, 1,
					Usage.None, Format.A8R8G8B8, Pool.SystemMemory, Filter.Linear, Filter.None, 0))
				{
					SurfaceDescription desc = tex.GetLevelDescription(0);
					Bitmap bitmap = new Bitmap(desc.Width, desc.Height, PixelFormat.Format32bppArgb);
					int[] row = new int[desc.Width];
					GraphicsStream gs = tex.LockRectangle(0, LockFlags.ReadOnly);
					try
					{
						// A8R8G8B8 rows have the same layout as Format32bppArgb.
						BitmapData data = bitmap.LockBits(new Rectangle(0, 0, desc.Width, desc.Height),
							ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
						for (int y = 0; y < desc.Height; y++)
						{
							Marshal.Copy(new IntPtr(gs.InternalData.ToInt64() + y * desc.Width * 4), row, 0, desc.Width);
							Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + y * data.Stride), desc.Width);
						}
						bitmap.UnlockBits(data);
					}
					finally
					{
						tex.UnlockRectangle(0);
					}
					_imageList.Images.Add(bitmap);
					return _imageList.Images.Count - 1;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Cannot load icon " + path + ": " + ex.Message);
				return -1;
			}
		}
	}
}
