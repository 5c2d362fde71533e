/*
 * Holds a road as an ordered list of RoadPoint objects, along with the material and texture
 * settings edited in a property grid, and turns the points into a Direct3D vertex buffer. The
 * renderer calls CreateVertexBuffer with a device, which sizes the buffer and fetches the texture
 * from the shared Resources cache. UpdateVertexBuffer then fills it with two screen-space vertices
 * per point; until a buffer exists it does nothing. Setting Texture or disposing the road releases
 * both the buffer and the texture. LoadPoints replaces the point list from an .xml or .bxt file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Editor;
using Editor.Configuration;
using Editor.ComponentModel;
using Editor.JavaClasses;
using Editor.SFS;
using Editor.Utils;
using Editor.Xml;
using MissionEditor.EditorLogic;
using MissionEditor.Utils;
using Microsoft.DirectX.Direct3D;
using PointF = Editor.Utils.PointF;

namespace MissionEditor.Objects.Roads
{
  public class Road : IEnumerable, IDisposable
  {
    /// <summary>
    /// Owning list; its Skin names the texture subfolder used in CreateVertexBuffer.
    /// </summary>
    private readonly RoadsList _parent;
    private string _descriptionString = null;
    private string _texture = null;
    private string _bumpTexture = null;
    private string _splineFile = null;
    /// <summary>
    /// Shared vertex color whose alpha is overwritten per point inside UpdateVertexBuffer.
    /// </summary>
    private ColorValue _color = new ColorValue(1, 1, 1, 1);
    private Microsoft.DirectX.Direct3D.VertexBuffer _vertices = null;
    private Texture _tex = null;

    private bool _active = true;

    private float _width = 8;
    private float _tileLength = 8;
    private int _numTexLayers = 1;
    private int _useTexLayer = -1;

    private bool _randomTile = false;

    private float _specularDegree = 16.0f;
    private float _bumpAmount = 0.5f;

    private bool _visible = true;

    private LandscapeRoadTypes _roadType = LandscapeRoadTypes.Asphalt;

    private ArrayList _points = new ArrayList();

    /// <summary>
    /// UV corners cycled through by UpdateVertexBuffer. Point 0 gets (0,0) and (0,1), point 1 gets
    /// (1,0) and (1,1), then it repeats. So u alternates per point and v is 0 on P1 and 1 on P2.
    /// </summary>
    static readonly private Editor.Utils.PointF[] uv = new Editor.Utils.PointF[]
    {
        new Editor.Utils.PointF(0.0f, 0.0f),
        new Editor.Utils.PointF(0.0f, 1.0f),
        new Editor.Utils.PointF(1.0f, 0.0f),
        new Editor.Utils.PointF(1.0f, 1.0f),
    };

    internal Road(RoadsList parent)
    {
      _parent = parent;
    }

    #region IDisposable Members
    ~Road()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// When the flag is true (the public Dispose path), finalization is suppressed after the buffer
    /// and texture are released.
    /// </summary>
    private void Dispose(bool suppressFinalized)
    {
      // Dispose unmanaged resources
      DestroyVertexBufer();

      if (suppressFinalized)
        GC.SuppressFinalize(this);
    }
    #endregion

    /// <summary>
    /// Any existing buffer and texture are released first, so repeated calls do not leak. The new
    /// buffer holds NumPoints * 2 vertices as counted at the moment of the call.
    /// </summary>
    public void CreateVertexBuffer(Device device)
    {
      if (null != _vertices || null != _tex)
      {
        DestroyVertexBufer();
      }

      VertexBuffer vertices = new VertexBuffer(typeof(CustomVertex.TransformedColoredTextured),
        NumPoints * 2, device,
        Usage.None,
        CustomVertex.TransformedColoredTextured.Format, Pool.Managed);

      string mapsPath = JavaPaths.MAPS_ROADS_PATH_WO_DELIMITER;
      // Texture path is built as WW2_DATA, then the roads maps folder, then Parent.Skin, then
      // Texture.
      string roadsPath = Path.Combine(Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA, mapsPath);
      roadsPath = Path.Combine(roadsPath, Parent.Skin);
      string texPath = Path.Combine(roadsPath, Texture);

      try
      {
        _tex = Resources.Instance.GetTexture(texPath);
      }
      catch (FileNotFoundException)
      {
        // A missing texture is only logged: _tex stays null while the vertex buffer is still
        // assigned below.
        System.Diagnostics.Trace.TraceError("Texture " + texPath + " not exists");
      }

      _vertices = vertices;
    }

    /// <summary>
    /// Safe to call repeatedly because both fields are nulled. The texture is handed back to the
    /// Resources cache rather than disposed directly.
    /// </summary>
    public void DestroyVertexBufer()
    {
      if (null != _vertices)
      {
        if (!_vertices.Disposed)
        {
          _vertices.Dispose();
        }
        _vertices = null;
      }

      if (null != _tex)
      {
        Resources.Instance.PutTexture(_tex);
        _tex = null;
      }
    }

    /// <summary>
    /// Compared with the first 16 bytes of a .bxt file to choose the extended point layout in
    /// LoadPoints.
    /// </summary>
    static private readonly Guid GUID_RoadSplineBXT =
      new Guid(0x671503DB, 0x68C1, 0x48E8, 0xB0, 0x77, 0x31, 0xCE, 0xD0, 0xF0, 0x44, 0x9C);

    [Category("Road")]
    public bool Active
    {
      get { return _active; }
      set { _active = value; }
    }

    [RefreshProperties(RefreshProperties.All)]
    [Category("Road")]
    public string DescriptionString
    {
      get { return _descriptionString; }
      set
      {
        _descriptionString = value;
        // Derives the spline file name, e.g. "Main" becomes "Main.bxt". RefreshProperties makes
        // the grid show the new SplineFile.
        SplineFile = _descriptionString + ".bxt";
      }
    }

    [TypeConverter(typeof(ListConverter))]
    [Category("Road")]
    public string Texture
    {
      get
      {
        // Lazily filled from the editor options, falling back to "Asfalt_1.tga" when the option is
        // absent.
        if(_texture == null)
        {
          _texture = (string) Editor.Root.Instance.Options.GetOptionDottedValue(
            "MissionEditor.Roads.DefaultTexture", "Asfalt_1.tga", true);
        }
        return _texture;
      }
      set
      {
        _texture = value;
        // The cached texture no longer matches the new name, so buffer and texture are dropped
        // until CreateVertexBuffer runs again.
        DestroyVertexBufer();
      }
    }

    [Category("Road")]
    [TypeConverter(typeof(ListConverter))]
    public string BumpTexture
    {
      get
      {
        if(_bumpTexture == null)
        {
          _bumpTexture = (string) Editor.Root.Instance.Options.GetOptionDottedValue(
            "MissionEditor.Roads.DefaultBumpTexture", "empty_bump.tga", true);
        }
        return _bumpTexture;
      }
      set
      {
        _bumpTexture = value;
      }
    }

    [TypeConverter(typeof (ListConverter))]
    [Category("Road")]
    public string SplineFile
    {
      get {return _splineFile;}
      set {_splineFile = value;}
    }

    [Category("Road")]
    public float Width
    {
      get {return _width;}
      set {_width = value;}
    }

    [Category("Road")]
    public float TileLength
    {
      get {return _tileLength;}
      set {_tileLength = value;}
    }

    [Category("Road")]    
    public int NumTexLayers
    {
      get {return _numTexLayers;}
      set
      {
        _numTexLayers = value;
        // Values below 1 are clamped to 1, keeping the divisor of the v coordinate in
        // UpdateVertexBuffer at least 1.
        if (_numTexLayers < 1) _numTexLayers = 1;
      }
    }

    [Category("Road")]
    public int UseTexLayer
    {
      get {return _useTexLayer;}
      set {_useTexLayer = value;}
    }

    [Category("Road")]
    [RefreshProperties(RefreshProperties.All)]
    public bool RandomTile
    {
      get {return _randomTile;}
      set {_randomTile = value;}
    }

    [Category("Road")]
    public float SpecularDegree
    {
      get {return _specularDegree;}
      set {_specularDegree = value;}
    }

    [Category("Road")]
    public float BumpAmount
    {
      get {return _bumpAmount;}
      set {_bumpAmount = value;}
    }

    [Browsable(false)]
    public RoadsList Parent
    {
      get {return _parent;}
    }

    [Browsable(false)]
    public VertexBuffer Vertices
    {
      get {return _vertices;}
    }

    [Browsable(false)]
    public Texture Tex
    {
      get {return _tex;}
    }

    [Browsable(false)]
    public bool Visible
    {
      get {return _visible;}
      set {_visible = value;}
    }

    public LandscapeRoadTypes RoadType
    {
      get { return _roadType; }
      set { _roadType = value; }
    }

    public RoadPoint GetPoint(int i)
    {
      // The cast and index throw if i is out of range or the item is not a RoadPoint.
      return (RoadPoint) _points[i];
    }

    public int NumPoints
    {
      get {return _points.Count;}
    }

    /// <summary>
    /// Matches by reference, not by coordinates, so a separate point with equal X and Y yields -1.
    /// </summary>
    public int GetPointIndex(PointF point)
    {
      for (int i = 0; i < NumPoints; ++i)
      {
        PointF p = GetPoint(i);
        if (object.ReferenceEquals(p, point))
          return i;
      }
      return -1;
    }

    public void UpdateVertexBuffer(MissionMapEditor.PointConverter pointConverter)
    {
      // Nothing is written until CreateVertexBuffer has created a buffer.
      if (null == _vertices)
        return;

      // Lock(0, 0) locks the whole buffer.
      CustomVertex.TransformedColoredTextured[] verts =
        (CustomVertex.TransformedColoredTextured[])_vertices.Lock(0, 0);

      int sel = 0;
      for (int i = 0; i < NumPoints; ++i)
      {
        RoadPoint p = (RoadPoint)_points[i];
        // Each point's opacity becomes the alpha of both of its vertices.
        _color.Alpha = p.Opacity;
        System.Drawing.PointF p1 = pointConverter(p.P1.X, p.P1.Y);
        System.Drawing.PointF p2 = pointConverter(p.P2.X, p.P2.Y);

        // Vertex i*2 is the point's P1 edge and i*2+1 its P2 edge, with z 0.5 and rhw 1 for
        // pretransformed coordinates. With NumTexLayers 2, the P2 vertex gets v = 0.5.
        verts[i*2] = new CustomVertex.TransformedColoredTextured(
          p1.X,
          p1.Y,
          0.5f, 1.0f,
          _color.ToArgb(),
          uv[sel].X, uv[sel].Y/NumTexLayers);
        sel++;

        verts[i*2 + 1] = new CustomVertex.TransformedColoredTextured(
          p2.X,
          p2.Y,
          0.5f, 1.0f,
          _color.ToArgb(),
          uv[sel].X, uv[sel].Y/NumTexLayers);
        sel++;

        // After two points the four UV corners are used up, so the cycle restarts.
        if (sel == 4)
          sel = 0;
      }

      _vertices.Unlock();
    }

    /// <summary>
    /// Only ".xml" and ".bxt" extensions (case-insensitive) are read; any other extension leaves
    /// the points unchanged.
    /// </summary>
    public void LoadPoints(string fileName)
    {
      ArrayList oldPoints = null;

      try
      {
        // An empty list is not remembered, so a failed load after it is not rolled back.
        if (_points != null && _points.Count > 0) oldPoints = _points;

        string extension = Path.GetExtension(fileName);
        if (extension.ToLower() == ".xml")
        {
          // Load from old Editor format
          XmlNodeList pointNodes = Xml.GetXmlNodeList(fileName, "Points", "Point");
          // A null node list leaves the current points as they were.
          if (pointNodes != null)
          {
            _points = new ArrayList();
            foreach (XmlNode node in pointNodes)
            {
              PointF p = (PointF) TypeDescriptor.GetConverter(typeof(PointF))
                .ConvertFromString(node.InnerText);
              RoadPoint rp = new RoadPoint(this);
              rp.X = p.X;
              rp.Y = p.Y;
              // XML points carry only a position, so width is set to -1 and opacity to 1.
              rp.Width = -1;
              rp.Opacity = 1;
              _points.Add(rp);
            }
          }
        }
        else if (extension.ToLower() == ".bxt")
        {
          // Load from Map format WRD
          try
          {
            SFSStream stream = new SFSStream(fileName);

            using (BinaryReader rdr = new BinaryReader(stream))
            {
              // The first 16 bytes decide the layout: the header GUID means five floats per point,
              // otherwise the older headerless layout is used.
              Guid guid = new Guid(rdr.ReadBytes(16));
              if (guid == GUID_RoadSplineBXT)
              {
                int count = rdr.ReadInt32();
                _points = new ArrayList(count);
                for (int i=0; i<count; ++i)
                {
                  float x = rdr.ReadSingle();
                  float y = rdr.ReadSingle();
                  // The third float is read to keep the stream aligned but is not stored.
                  float unk = rdr.ReadSingle();
                  float width = rdr.ReadSingle();
                  float opacity = rdr.ReadSingle();

                  RoadPoint p = new RoadPoint(this);
                  p.X = x;
                  p.Y = y;
                  p.Width = width;
                  p.Opacity = opacity;

                  _points.Add(p);
                }
              }
              else
              {
                // Headerless layout: rewind to the start and read a count followed by X/Y pairs
                // only.
                stream.Position = 0;
                int count = rdr.ReadInt32();
                _points = new ArrayList(count);
                for (int i=0; i<count; ++i)
                {
                  float x = rdr.ReadSingle();
                  float y = rdr.ReadSingle();

                  RoadPoint p = new RoadPoint(this);
                  p.X = x;
                  p.Y = y;
                  p.Width = -1;
                  p.Opacity = 1;

                  _points.Add(p);
                }
              }
            }
          }
          catch (Exception e)
          {
            // Errors while reading .bxt are logged here and not passed to the outer handler, so
            // the old points are not restored for this format.
            System.Diagnostics.Trace.TraceError("" + e);
          }
        }
      }
      catch (Exception e)
      {
          System.Diagnostics.Trace.TraceError("" + e);
          // Restores the previous non-empty list when the XML path throws.
          if (oldPoints != null) _points = oldPoints;
      }
    }

    #region IEnumerable Members
    /// <summary>
    /// Enumerates the RoadPoint objects in stored order.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      return _points.GetEnumerator();
    }
    #endregion
  }
}
