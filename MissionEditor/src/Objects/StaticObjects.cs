/*
 * Loads static map objects from a big-endian (JavaReader) file and exposes them as a sequence. A
 * header code selects one of three record layouts. The file then gives a table of type names and
 * the records that point into it. Each record's type name becomes a "buildings." section name,
 * which is looked up among static entity properties. Records that cannot be read or resolved are
 * logged and skipped. Each StaticObject keeps its position and angle. It lazily reads and caches
 * its bounding box and, for one game type, its window-hook points.
 */
using System;
using System.Collections.Generic;
using MissionEditor.Utils;
using System.IO;
using Editor.SFS;
using Editor.JavaClasses;
using System.Diagnostics;

namespace MissionEditor.Objects
{
	public class StaticObjects : IEnumerable<StaticObject>
	{
		List<StaticObject> m_list = new List<StaticObject>();

		/// <summary>
		/// The list is cleared first, so a file with a bad header or a zero count leaves the
		/// collection empty. Errors opening the file are logged, not thrown.
		/// </summary>
		public void LoadStatics( string fileName )
		{
			try
            {
                this.m_list.Clear();
				Stream fileStream = new SFSStream( fileName );
				using( JavaReader reader = new JavaReader( fileStream ) )
				{
					uint FOREST_MAP_CODE1 = 0xFFFF0001u;
					uint FOREST_MAP_CODE2 = 0xFFFF0002u;
					uint FOREST_MAP_CODE3 = 0xFFFF0003u;
					// The three codes differ in layout. Code 3 has two extra bytes after each type
					// index, and codes 2 and 3 add a flag that may be followed by three floats.
					uint read = (uint)reader.ReadInt32();
					if( read != FOREST_MAP_CODE1 && read != FOREST_MAP_CODE2 && read != FOREST_MAP_CODE3 )
					{
						return;
					}

					int infoLen = reader.ReadInt32();
					if( infoLen <= 0 )
					{
						return;
					}
					string[] info = new string[ infoLen ];
					for( int i = 0; i < infoLen; i++ )
					{
						string text = null;
						// A name that fails to decode becomes null. The records using it later
						// fail in the per-record catch and are skipped.
						try
                        {
							text = reader.ReadString();
                        }
						catch( System.IO.IOException )
						{
						}
						info[ i ] = text;
					}

					int length = reader.ReadInt32();
					if( length <= 0 )
					{
						return;
					}
					// Each record is wrapped in its own try, so one bad record is logged and the
					// loop goes on with the next.
					for( int i = 0; i < length; i++ )
					{
						try
						{
							int type = reader.ReadInt32();
							if( read == FOREST_MAP_CODE3 )
							{
								reader.ReadBytes( 2 );
							}

							float x = reader.ReadSingle();
							float y = reader.ReadSingle();
							float a = reader.ReadSingle();
							if( read == FOREST_MAP_CODE2 || read == FOREST_MAP_CODE3 )
							{
								bool isDefault = reader.ReadBoolean();
								// When the flag is false, three floats follow; they are read and
								// discarded to keep the stream aligned.
								if(! isDefault )
								{
									reader.ReadSingle();
									reader.ReadSingle();
									reader.ReadSingle();
								}
							}
							// Indices outside the name table are skipped without a log entry.
							if( type >= 0 && type < info.Length )
							{
								string objName = info[ type ];
								// Type names have the form "package.Class$mesh". For example,
								// "a.b.House$Barn" gives section "buildings.House$Barn". A name
								// without '$' makes Substring throw, and that record is skipped.
								int index = objName.IndexOf( '$' );
								string objType = objName.Substring( 0, index );
								string objMeshType = objName.Substring( index + 1 );
								index = objType.LastIndexOf( "." );
								string packageName = objType.Substring( index + 1 );
								string sectionName = "buildings." + packageName + '$' + objMeshType;
								StaticEntityProp prop = Editor.JavaClasses.StaticEntityPropHelper.GetProperty( sectionName );
								if( prop != null )
								{
									StaticObject staticObject = new StaticObject( prop );
									staticObject.x = x;
									staticObject.y = y;
									staticObject.a = a;
									m_list.Add( staticObject );
								}
								else
									Trace.TraceError( "StaticObjects.LoadStatics(): no object " + sectionName + " in static.ini" );
							}
						}
						catch( Exception error )
						{
							Editor.Utils.Log.WriteLog( error );
						}
					}
				}
			}
			catch( Exception error )
			{
				Editor.Utils.Log.WriteLog( error );
			}
        }

		public IEnumerator<StaticObject> GetEnumerator()
		{
			return m_list.GetEnumerator();	
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return m_list.GetEnumerator();
		}
	}

	public class StaticObject
	{
		public float x;
		public float y;
		public float a;

		public readonly StaticEntityProp _prop;
		private float[] m_box;
		private Dictionary<string, List<Microsoft.DirectX.Vector2>> m_windowHooksData;

		public StaticObject( StaticEntityProp prop )
		{
			_prop = prop;
		}

		/// <summary>
		/// Read from the first MeshLive entry's BoundBox and cached. A mesh file without that key,
		/// and a prop without MeshLive, both give a six-value default box of -2 and 2.
		/// </summary>
		public float[] Box
		{
			get
			{
				if( m_box == null )
				{
					if( _prop.MeshLive.Count > 0 )
					{
						string meshName = (string)_prop.MeshLive[ 0 ];
						string fileName = System.IO.Path.Combine(
							Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA,
							meshName );
						Editor.SectFile.SectFileParser parser = new Editor.SectFile.SectFileParser( fileName );
						m_box = parser.GetFloatArray( "_ROOT_", "BoundBox",
							new float[] { -2, -2, -2, 2, 2, 2 } );
					}
					else
					{
						Editor.Utils.Log.WriteLog( "no MeshLive for static: " + _prop.SectionName );
						m_box = new float[] { -2, -2, -2, 2, 2, 2 };
					}
				}

				return m_box;
			}
		}

		/// <summary>
		/// Null for any preset game type other than 3. Otherwise the data is loaded once per object
		/// and cached.
		/// </summary>
		public Dictionary<string, List<Microsoft.DirectX.Vector2>> WindowHooksData
		{
			get
			{
				if( _prop.Preset.GameType != 3 )
				{
					return null;
				}

				if( m_windowHooksData == null )
				{
					try
					{
						// The dictionary is cached before parsing, so after an error the partly
						// filled result is kept and loading is not tried again.
						m_windowHooksData = new Dictionary<string, List<Microsoft.DirectX.Vector2>>();
						string dataFileName = System.IO.Path.Combine(
							Editor.Configuration.WW2Project.WW2Options.Instance.Path.WW2_DATA,
							"data\\Settings\\StaticHooksLocations.dat" );
						Stream stream = new SFSStream( dataFileName );
						using( JavaReader reader = new JavaReader( stream ) )
						{
							// Every number is stored as a string. Each entry has a key, a point
							// count, that many x/y pairs in invariant culture, and one trailing
							// string that is skipped.
							int count = int.Parse( reader.ReadString() );
							for( int i = 0; i < count; i++ )
							{
								string key = reader.ReadString();
								int valueCount = int.Parse( reader.ReadString() );
								List<Microsoft.DirectX.Vector2> list = new List<Microsoft.DirectX.Vector2>();
								for( int j = 0; j < valueCount; j++ )
								{
									float x = (float)double.Parse( reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
									float y = (float)double.Parse( reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture );
									list.Add( new Microsoft.DirectX.Vector2( x, y ) );
								}
								m_windowHooksData.Add( key, list );
								reader.ReadString();
							}
						}
					}
					catch( Exception error )
					{
						Editor.Utils.Log.WriteLog( error );
					}
				}

				return m_windowHooksData;
			}
		}

		public System.Drawing.Color EditorColor
		{
			get { return this._prop._Preset.EditorColor; }
		}
	}
}
