using System;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace MissionEditor.Render
{
  /// <summary>
  /// Holds the map-related textures and height data for one mission, and the average-colour scheme
  /// derived from a texture. Dispose releases the same textures as DisposeTextures.
  /// </summary>
  public class MissionRenderTextures : IDisposable
  {
    public string m_texMap_FileName = null; // path to the Map image
    public Texture m_texMap  = null;        // map image

    public string m_texHF_FileName  = null; // path to the Altitude image
    public Texture m_texHF          = null; // Altitude image

    public string m_texIsoline_FileName  = null; // path to the altitude layers image
    public Texture m_texIsoline          = null; // Altitude layers image

    private string m_texTypesAi_FileName  = null;   // path to the types of landscape for AI image
    public Texture m_texTypesAi          = null;    // types of landscape image for AI

    private string m_texTypeMap_FileName  = null;   // path to the map of landscape types
    public Texture m_texTypeMap = null;             // types of landscape types map
    
    public short[] m_HeightField = null;      // array of the terrain altitude values
    public short _maxHeight;

    /// <summary>
    /// Each texture is released and nulled, so calling this twice is harmless and later null checks
    /// see the texture as gone.
    /// </summary>
    public void DisposeTextures() 
    {
      if (m_texMap != null)
      {
        m_texMap.Dispose();
        m_texMap = null;
      }

      if (m_texHF != null)
      {
        m_texHF.Dispose();
        m_texHF = null;
      }

      if (m_texIsoline != null)
      {
        m_texIsoline.Dispose();
        m_texIsoline = null;
      }

      if (m_texTypesAi != null)
      {
        m_texTypesAi.Dispose();
        m_texTypesAi = null;
      }

      if (m_texTypeMap != null)
      {
        m_texTypeMap.Dispose();
        m_texTypeMap = null;
      }

      m_HeightField = null;
    }

    readonly RenderColorScheme _colorScheme = new RenderColorScheme();
    public RenderColorScheme ColorScheme
    {
      get { return _colorScheme; }
    }

    public string TexTypesAi_FileName
    {
      get
      {
        return m_texTypesAi_FileName;
      }
      set
      {
        m_texTypesAi_FileName = value;
      }
    }

    public string TexTypeMap_FileName
    {
      get
      {
        return m_texTypeMap_FileName;
      }
      set
      {
        m_texTypeMap_FileName = value;
      }
    }

    public unsafe void ReCalcAvgColor(Texture texture)
    {
      // The lock is released in the finally block, so an exception while summing still unlocks
      // level 0.
      GraphicsStream _GS = texture.LockRectangle(0, LockFlags.ReadOnly);
      try
      {
        SurfaceDescription Desc = texture.GetLevelDescription(0);
        // Each pixel is read as a 32-bit int with blue in the low byte, then green and red; a
        // surface with any other pixel layout gives wrong channels.
        int* pBits = (int*)_GS.InternalData.ToPointer();
        int count = Desc.Width * Desc.Height;
        // The sums are long because an int could overflow. For example, 4096 x 4096 pixels at 255
        // each is about 4.3 billion.
        long r = 0;
        long g = 0;
        long b = 0;
        for (int i = 0; i < count; i++)
        {
          r += (pBits[i] >> 16) & 0xFF;
          g += (pBits[i] >> 8) & 0xFF;
          b += pBits[i] & 0xFF;
        }
        // A texture of zero width or height makes count zero, and this division then throws.
        r /= count;
        g /= count;
        b /= count;
        Color color = Color.FromArgb(255, (int)r, (int)g, (int)b);
        _colorScheme.Calc(color);
      }
      finally
      {
        texture.UnlockRectangle(0);
      }
    }

  #region IDisposable
    public void Dispose()
    {
      DisposeTextures();
    }
  #endregion
  }
}
