/*
 * Holds one editable mission and everything tied to it: map, date, territory, multiplayer
 * settings, armies, supports, rects, points, zones, net spawn, triggers, sounds and effects.
 * OpenMission builds an instance and loads Mission.xml through LoadFromFile and both LoadFromXml
 * overloads, then triggers, ambient sounds, effects, map info and trees. Save writes the XML, the
 * ambient and effects files, a history backup and the trigger file, and reports problems as text
 * instead of throwing. Map-derived data (statics, roads, trees, textures) is created lazily and
 * dropped when Map changes. The height field is rendered into a color texture and a mip-chained
 * isoline texture. The static TemplateType, set by SaveTemplate, decides which sections SaveToXml
 * writes for every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Microsoft.DirectX.Direct3D;

using Editor;
using Editor.CommonInterfaces;
using Editor.Commands;
using Editor.ComponentModel;
using Editor.ComponentModel.Property;
using Editor.Configuration.WW2Project;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.SectFile;
using Editor.SFS;
using Editor.Utils;
using Editor.Xml;

using MissionEditor.EditorLogic;
using MissionEditor.EditorLogic.Commands;
using MissionEditor.Objects.AC;
using MissionEditor.Objects.Effects;
using MissionEditor.Objects.Roads;
using MissionEditor.Objects.Sounds;
using MissionEditor.Render;
using MissionEditor.TriggerEditor;
using MissionEditor.Utils;

using Filter = Microsoft.DirectX.Direct3D.Filter;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Миссия
	/// </summary>
	[Serializable]
	[TypeConverter( typeof( MissionConverter ) )]
	public class Mission : IDisposable, IDocument, IXmlObject, IContextMenu, IGetTreeNode, ITreeNodeTitle, IVerifiable
	{
		/// <summary>
		/// Global switch; when it is true and MPType is not none, GetGroupCount and GetGroup also
		/// look into each army's multiplayer composition reserves.
		/// </summary>
		public static bool	ALLOW_NET_ARMY_COMPOSITION = true;

		/// <summary>
		/// Selects which sections SaveToXml writes: NONE writes the full mission, MISSION_TEMPLATE
		/// writes the mission layout without armies, ARMY_TEMPLATE writes armies and supports only.
		/// It is held in a static field, so it applies to every Mission.
		/// </summary>
		public enum MissionTemplateType
		{
			MISSION_TEMPLATE = 0,
			ARMY_TEMPLATE = 1,
			NONE = 2,
			BF532 = 3,
		}

		/// <summary>
		/// none means a single-player mission; any other value switches loading, saving,
		/// verification and tree building to their multiplayer branches.
		/// </summary>
		public enum eMPType
		{
			none = 0,
			ATTACK_DEFEND,
			CTF,
			TEAM_PLAY,
		}

		/// <summary>
		/// Mutable counter stored in a Hashtable so GetStatistic can increment a count in place
		/// without writing the entry back.
		/// </summary>
		private class IntObject
		{
			public int value;
			public IntObject(int value)
			{
				this.value = value;
			}
			public void Increment()
			{
				value++;
			}
		}

		/// <summary>
		/// Raised at the end of ValueAfterChange_Map, after the statics, roads, trees and textures
		/// of the previous map have been dropped.
		/// </summary>
		public event EventHandler MapChanged;
		/// <summary>
		/// Raised by the Name setter only when the name actually changes to a non-empty value.
		/// </summary>
		public event EventHandler MissionNameChanged;

		/// <summary>
		/// The height field is read as width times height shorts and indexed as y * width + x, so
		/// these sizes must match the map's height data.
		/// </summary>
		private const int _mapTexWidth = 2048;
		private const int _mapTexHeight = 2048;

		/// <summary>
		/// Kept within 2..8 by the MaxPlayers setter; LoadFromXml falls back to 2 when the
		/// attribute or the MPType element is absent.
		/// </summary>
		private int _mpMaxPlayers = 2;

		//уникальный идентификатор для юнитов
		//уникальность ID не проверяется, и значение при сохранении миссии файла может быть неправильным
		private int			_maxUnitId;

		//Имя папки, в которой располагается миссия. Да, миссия хранится в отдельной папке.
		private string _folder;

		/// <summary>
		/// Дата и время миссии
		/// </summary>
		private MissionDate		_date;

		/// <summary>
		/// Территория миссии
		/// </summary>
		private MissionRect		_territory;

		/// <summary>
		/// Текстуры карты миссии
		/// </summary>
		public MissionEditor.Render.MissionRenderTextures _textures = new MissionEditor.Render.MissionRenderTextures();

		/// <summary>
		/// Campaign of the mission
		/// </summary>
		private StringVariant _campaign;

		/// <summary>
		/// Карта миссии
		/// </summary>
		private StringVariant _map;

		/// <summary>
		/// Created lazily by the TimeLimit getter; written to XML only for multiplayer missions.
		/// </summary>
		private StringVariant _mpTimeLimit;

		/// <summary>
		/// Manual composition of used groups
		/// </summary>
		private bool			_manualComposition;

		/// <summary>
		/// Written to XML only in the multiplayer branch of SaveToXml; LoadFromXml defaults it to
		/// true.
		/// </summary>
		private bool			_allowTimeLimitChange;

		/// <summary>
		/// If true, marks detachment groups from the previous mission as outdated
		/// </summary>
		private bool		_outdateReserveDetachment;

		/// <summary>
		/// Тип многопользовательской миссии
		/// </summary>
		private eMPType _mpType;

		/// <summary>
		/// Райд миссии
		/// </summary>
		private StringVariant	_raid;

		/// <summary>
		/// Армия игрока
		/// </summary>
		private MissionArmy		_playerArmy;

		/// <summary>
		/// Дипломатия
		/// </summary>
		private Diplomacy		_diplomacy;

		/// <summary>
		/// Support group
		/// </summary>
		private	SupportList		_supports;


		/// <summary>
		/// Camera position current
		/// </summary>
		private CameraPoint		_cameraCurrentPosition;

		/// <summary>
		/// Camera target current
		/// </summary>
		private CameraPoint		_cameraCurrentTarget;

		/// <summary>
		/// Weather preset
		/// </summary>
		private StringVariant	_weather;

		/// <summary>
		/// Список армий в миссии
		/// </summary>
		private ArmyList		_armies;

		/// <summary>
		/// Trigger documents
		/// </summary>
		private TriggerDoc		_triggerDoc;

		/// <summary>
		/// Writes the field directly, without the command path used by the MPType setter and
		/// without calling SetModified.
		/// </summary>
		internal void SetCmdMPType(eMPType mpType)
		{
			_mpType = mpType;
		}

		/// <summary>
		/// статик-объекты, для различных поддерживаемых бомбилок
		/// </summary>
		private StaticObjects _statics;
		/// <summary>
		/// Set to "actors.static" by LoadMapInfo when the map's load file opens and to null
		/// otherwise; the Statics getter only tests it for null and takes the file name from
		/// WW2Options.
		/// </summary>
		private string _actorsStaticFileName = null;

		/// <summary>
		/// Тип деревьев на карте
		/// </summary>
		private Trees _trees = new Trees();

		/// <summary>
		/// File name inside the map folder that ReloadTrees loads the tree types from.
		/// </summary>
		private string _treesTypeMapFileName = "landscapespeedtrees.bin";

		/// <summary>
		/// Состав армий, используемых пользователем
		/// </summary>
		private ArmyComposition	_armyComposition;

		/// <summary>
		/// Этот ID хранит номер выбранной армии (по умолчанию -1)
		/// </summary>
		private int _selectedArmyID = -1;

		/// <summary>
		/// Коллекция прямоугольников
		/// </summary>
		private MissionRects	_rects;
		/// <summary>
		/// Hidden from the property grid; the same collection is filled by LoadFromXml and searched
		/// by FindArrayElement and GetPointByName.
		/// </summary>
		[Browsable( false )]
		public MissionPoints	Points
		{
			get { return _points; }
		}
		private MissionPoints	_points;
		[Browsable( false )]
		public MissionQuadrilaterals Zones
		{
			get { return _zones; }
		}
		private MissionQuadrilaterals	_zones;
		/// <summary>
		/// Created on first use by the MissionArrayCollection getter; SaveToXml writes an "arrays"
		/// element only if it has been created.
		/// </summary>
		private MissionArrayCollection	_missionArrayCollection;

		/// <summary>
		/// Created in the constructor and filled by OpenMission from ambient.xml next to the
		/// mission file.
		/// </summary>
		private MissionSounds _sounds;
		/// <summary>
		/// Loaded lazily by the Roads getter; disposed and set to null when the map changes or the
		/// mission is disposed.
		/// </summary>
		private RoadsList _roads;
		/// <summary>
		/// Created first in the constructor and never replaced; it is saved and shown in the tree
		/// only for multiplayer missions.
		/// </summary>
		private readonly NetSpawn _netSpawn;

		/// <summary>
		/// Флаг модификации миссии
		/// </summary>
		private bool			_modified;
		/// <summary>
		/// Set to false in the constructor and otherwise only read and written through
		/// GeneratorMode.
		/// </summary>
		private bool			_generatorMode;

		/// <summary>
		/// The construction order matters: ArmyComposition must exist before its reserve army is
		/// added to the army list, and Rects must exist before Territory is created and added to
		/// it.
		/// </summary>
		public Mission()
		{
			_netSpawn = new NetSpawn(this);
			_date = new MissionDate( this );
			_armies = new ArmyList( this );
			_diplomacy = new Diplomacy(this);
			_armyComposition = new ArmyComposition(this);
			// Places the composition's reserve army into the army list, so enumerations over
			// Armies, such as AllUnitsEnumerator and GetGroupCount, also reach its groups and
			// units.
			_armies.AddArmyWoCmd(ArmyComposition.Reserves.Army, false);

			_rects = new MissionRects( this );

			_points = new MissionPoints(this);
			_zones = new MissionQuadrilaterals(this);

			_sounds = new MissionSounds();

			// создание прямоугольника, определяющего территорию миссии
			_rects.Add(Territory);

			_cameraCurrentPosition	= new CameraPoint(this);
			_cameraCurrentTarget		= new CameraPoint(this);

			_folder = "NewMission";

			_supports = new SupportList(this);

			// The effects are kept for the one open mission, so a new mission starts without any.
			MissionEffects.getInstance().Clear();

			// Same default as the "512 512 1024 1024" string that LoadFromXml uses when Territory
			// is missing.
			Territory.Set(512, 512, 1024, 1024);
			_generatorMode = false;
		}

		///<summary>
		///Имя миссии
		///Имя этой папки - это и будет имя миссии в WW_DATA/missions/MissionName/Mission.xml
		///</summary>
		[PropertyOrder(10)]
		[Category("01.Mission")]
		[Description("Mission name (a name of the directory in campaign)")]
		public string Name
		{
			get { return _folder; }
			set
			{
				// Null, empty and unchanged names are ignored, so neither SetModified nor
				// MissionNameChanged fires for them.
				if( value != null && value.Length > 0 && _folder != value )
				{
					_folder = value;

					SetModified();

					if(MissionNameChanged != null)
						MissionNameChanged(this, EventArgs.Empty);
				}
			}
		}

		[PropertyOrder(10.01f)]
		[Category("01.Mission")]
		[Description("Campaign of the mission")]
		public StringVariant	Campaign
		{
			get
			{
				if (_campaign == null)
				{
					// Starts with a null value; its choices are the visible subdirectories of the
					// missions folder, supplied by GetVariants_Campaign.
					_campaign = new StringVariant(null, new GetVariantsHandler(GetVariants_Campaign));
					_campaign.ValueAfterChange	+=new ValueChangedDelegate(ValueAfterChange_MarkModified);
				}
				return _campaign;
			}
			set
			{
				_campaign = value;
			}
		}

		/// <summary>
		/// Карта миссии
		/// (хотя, следовало бы назвать ландшафтом или террафлоатом)
		/// </summary>
		[PropertyOrder(10.1f)]
		[Category("01.Mission")]
		public StringVariant	Map
		{
			get
			{
				if (_map == null)
				{
					// Two handlers are attached in order: ValueAfterChange_Map rebuilds the
					// map-derived data first, then the mission is marked modified.
					_map = new StringVariant(null, new GetVariantsHandler(GetVariants_Map));
					_map.SetPolicy( new StringVariantPolicy( true, false ) );
					_map.ValueAfterChange	+=new ValueChangedDelegate(ValueAfterChange_Map);
					_map.ValueAfterChange	+=new ValueChangedDelegate(ValueAfterChange_MarkModified);
				}
				return _map;
			}
			set
			{
				_map = value;
			}
		}

		/// <summary>
		/// Дата миссии
		/// </summary>
		/// 
		[PropertyOrder(10.4f)]
		[Category("01.Mission")]
		[ReadOnly(true)]
		public MissionDate	Date
		{
			get { return _date; }
			set { _date = value; }
		}

		/// <summary>
		/// Территория миссии
		/// </summary>
		[PropertyOrder(10.5f)]
		[Category("01.Mission")]
		public MissionRect Territory
		{
			get
			{
				if (_territory == null)
				{
					// The territory is created with the fixed name "Territory", cannot be renamed
					// and is hidden; SaveToXml stores it in the common section rather than among
					// the rects.
					_territory = new MissionRect(Rects, "Territory");
					_territory.CanEditName = false;
					_territory.Visible = false;
				}
				return _territory;
			}
			set { _territory = value; }
		}

		[PropertyOrder(10.55f)]
		[Category( "01.Mission" )]
		public eMPType	MPType
		{
			get { return _mpType; }
			set
			{
				// Routed through the editor's command environment as a Command_SetMPType carrying
				// the old and new value; setting the current value does nothing.
				if( _mpType != value )
					Root.Instance.CmdEnv.Do( new Command_SetMPType( this, _mpType, value ), true );
			}
		}

		[PropertyOrder(10.56f)]
		[Category( "01.Mission" )]
		[Description("Maximum number of players in the multiplayer game")]
		public int		MaxPlayers
		{
			get { return _mpMaxPlayers; }
			set
			{
				if( _mpMaxPlayers != value )
				{
					// The raw value is compared before clamping, so with the value already at 8,
					// setting 12 still marks the mission modified while leaving 8; setting 1
					// stores 2.
					_mpMaxPlayers = value;
					if( _mpMaxPlayers < 2 )
						_mpMaxPlayers = 2;
					else if( _mpMaxPlayers > 8 )
						_mpMaxPlayers = 8;
					SetModified();
				}
			}
		}

		//для режима мультиплеера, получаем время ограничения текущей миссии
		[PropertyOrder(10.561f)]
		[Category(("01.Mission"))]
		[Description("Defines if mission time limit could be modified by players")]
		public bool		AllowTimeLimitChange
		{
			get { return _allowTimeLimitChange; }
			set
			{
				if( _allowTimeLimitChange != value )
				{
					_allowTimeLimitChange = value;
					SetModified();
				}
			}
		}

		[PropertyOrder(10.562f)]
		[Category(("01.Mission"))]
		[Description("Sets mission duration")]
		public StringVariant	TimeLimit
		{
			get
			{
				if (_mpTimeLimit == null)
				{
					// Starts with a null value; LoadFromXml sets "Inf" when the element is absent,
					// and the choices come from GetVariants_TimeLimit.
					_mpTimeLimit = new StringVariant(null, new GetVariantsHandler(GetVariants_TimeLimit));
					_mpTimeLimit.SetPolicy( new StringVariantPolicy( true, false ) );
					_mpTimeLimit.ValueAfterChange	+=new ValueChangedDelegate(ValueAfterChange_MarkModified);
				}
				return _mpTimeLimit;
			}
			set
			{
				_mpTimeLimit = value;
			}
		}

		/// <summary>
		/// Manual composition of used groups
		/// </summary>
		[PropertyOrder(10.6f)]
		[Category("01.Mission")]
		public bool		ManualComposition
		{
			get { return _manualComposition; }
			set
			{
				if( _manualComposition != value )
				{
					_manualComposition = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// If true, marks detachment groups from the previous mission as outdated
		/// </summary>
		[PropertyOrder(10.7f)]
		[Category("01.Mission")]
		[Description("If true, marks detachment groups from the previous mission as outdated")]
		public bool		OutdateReserveDetachment
		{
			get { return _outdateReserveDetachment; }
			set
			{
				if( _outdateReserveDetachment != value )
				{
					_outdateReserveDetachment = value;
					SetModified();
				}
			}
		}

		/// <summary>
		/// Райд миссии
		/// </summary>
		[PropertyOrder(10.8f)]
		[Category("01.Mission")]
		[Description("Mission raid identifier")]
		public StringVariant		Raid
		{
			get
			{
				if(_raid == null)
				{
					// Unlike Campaign, Map, TimeLimit and Weather, no ValueAfterChange handler is
					// attached here, so editing the raid does not call SetModified.
					_raid = new StringVariant(null, new GetVariantsHandler(GetVariants_Raid));
					_raid.SetPolicy(new StringVariantPolicy(true, false));
				}
				return _raid;
			}
			set { _raid = value; }
		}

		/// <summary>
		/// Армия игрока
		/// </summary>
		[Browsable(false)]
		public MissionArmy	PlayerArmy
		{
			get
			{
				// With no army cached, PlayerArmyIndex returns 1, so army 1 is looked up and
				// cached; if it does not exist the field stays null and the lookup is repeated on
				// the next call.
				if( _playerArmy == null )
					_playerArmy = Armies.GetArmy( PlayerArmyIndex );
				return _playerArmy;
			}
			set { _playerArmy = value; }
		}

		[PropertyOrder(20)]
		[Category("02.Diplomacy")]
		public int PlayerArmyIndex
		{
			get
			{
				// Default player army index when none has been resolved yet.
				if( _playerArmy == null )
					return 1;
				return _playerArmy.Index;
			}
			set
			{
				// An index with no matching army keeps the previous player army. When the army
				// really changes, the reserve army is emptied and some groups of the new player
				// army are put to sleep.
				MissionArmy old_player_army = _playerArmy;
				_playerArmy = Armies.GetArmy(value);
				if( _playerArmy == null )
					_playerArmy = old_player_army;
				if( _playerArmy != null && _playerArmy != old_player_army )
				{
					ArmyComposition.Reserves.Army.Clear();
					foreach( MissionGroup gr in _playerArmy.Groups )
					{
						// A group sleeps if it has more than one unit, or if its single unit
						// carries a passenger group; a one-unit group without passengers stays
						// awake.
						if( gr.Units.Count > 1 )
							gr.SetSleep( true );
						else
						{
							foreach( MissionUnit unit in gr.Units )
							{
								if( unit.PassengerGroup != null )
								{
									gr.SetSleep( true );
									break;
								}
							}
						}
					}
				}

				// Runs even when the index matched no army or did not change the player army, so
				// views are refreshed and the mission is marked modified in every case.
				SetModified();
				DocumentManager.Instance.UpdateViews(this, UpdateViewArgs.UpdateAll);
			}
		}

		/// <summary>
		/// Дипломатия
		/// </summary>
		[PropertyOrder(20.1f)]
		[Category("02.Diplomacy")]
		public Diplomacy	Diplomacy
		{
			get { return _diplomacy; }
			set { _diplomacy = value; }
		}

		/// <summary>
		/// Поддержки
		/// </summary>
		[PropertyOrder(30)]
		[Category("03.Support")]
		[TypeConverter( typeof( SupportList.SupportListConverter ) )]
		public SupportList	Supports
		{
			get { return _supports; }
			set { _supports = value; }
		}

		[Browsable( false )]
		public NetSpawn		NetSpawn
		{
			get
			{
				return _netSpawn;
			}
		}


		/// <summary>
		/// Текущая позиция камеры
		/// 
		/// </summary>
		[PropertyOrder(40.3f)]
		[Category("04.Camera")]
		public CameraPoint CameraCurrentPosition
		{
			get
			{
				return _cameraCurrentPosition;
			}
			set
			{
				_cameraCurrentPosition = value;
			}
		}

		[PropertyOrder(40.4f)]
		[Category("04.Camera")]
		public CameraPoint CameraCurrentTarget
		{
			get
			{
				return _cameraCurrentTarget;
			}
			set
			{
				_cameraCurrentTarget = value;
			}
		}


		[PropertyOrder(60.13f)]
		[Category("06.Weather")]
		[Description("Weather preset of the mission")]
		public StringVariant Weather
		{
			get
			{
				if(_weather == null)
				{
					_weather = new StringVariant("default", new GetVariantsHandler(GetVariants_Weather));
					_weather.SetPolicy( new StringVariantPolicy( true, false ) );
					_weather.ValueAfterChange	+=new ValueChangedDelegate(ValueAfterChange_MarkModified);
				}
				return _weather;
			}
			set { _weather = value; }
		}

		/// <summary>
		/// Полное имя файла
		/// </summary>
		[Category("07.Other")]
		[ReadOnly(true)]
		public string FileName
		{
			get
			{
				// Example: campaign "c1" and name "m2" give MissionsFullPath\c1\m2\Mission.xml;
				// with no campaign the result is MissionsFullPath\m2\Mission.xml.
				string campaigns_folder = ACDataRequests.MissionsFullPath;
				if(Campaign.IsNotEmpty)
					campaigns_folder = Path.Combine(ACDataRequests.MissionsFullPath, Campaign.Value);

				string mission_folder = Path.Combine(campaigns_folder, Name);

				string file_name = Path.Combine(mission_folder, "Mission.xml");

				return file_name;
			}
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Category("08.Statistic")]
		public PropertyTable Statistic
		{
			// Counts units per classification, plus a UnitCount row; StatisticFull counts per full
			// name. Both are rebuilt on each read.
			get { return GetStatistic("Classification");   }
		}

		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Category("08.Statistic")]
		public PropertyTable StatisticFull
		{
			get { return GetStatistic("FullName"); }
		}


		/// <summary>
		/// Список армий в миссии
		/// </summary>
		[Browsable(false)]
		public ArmyList	Armies
		{
			get { return _armies; }
		}

		/// <summary>
		/// Trigger documents
		/// </summary>
		[Browsable(false)]
		public TriggerDoc	TriggerDoc
		{
			get { return _triggerDoc; }
			set { _triggerDoc = value; }
		}

		/// <summary>
		/// Типы деревьев на карте
		/// </summary>
		[Browsable(false)]
		public Trees		Trees
		{
			get { return _trees; }
		}

		/// <summary>
		/// статик-объекты, для различных поддерживаемых бомбилок
		/// </summary>
		[Browsable(false)]
		public StaticObjects		Statics
		{
			get
			{
				// Built on first use; the statics file is loaded only when LoadMapInfo found the
				// map's load file. ReloadStatics clears the cache so the next read rebuilds it.
				if (_statics == null)
				{
					_statics = new StaticObjects();

					if (_actorsStaticFileName != null)
					{
						// Uses Map.Value, so the map must be set before Statics is read while a
						// statics file name is known.
						string base_folder = Path.Combine(ACDataRequests.MapsFullPath, Map.Value);

						_statics.LoadStatics(Path.Combine(base_folder, WW2Options.Instance.Path.MapStaticsFile));
					}
				}

				return _statics;
			}
		}

		public void ReloadStatics()
		{
			// Only drops the cached object; the statics are loaded again on the next read of
			// Statics.
			_statics = null;
		}


		/// <summary>
		/// Состав армий, используемых пользв.
		/// </summary>
		[Browsable(false)]
		public ArmyComposition ArmyComposition
		{
			get { return _armyComposition; }
		}


		/// <summary>
		/// коллекция прямоугольных территорий
		/// </summary>
		[Browsable( false )]
		public MissionRects	Rects
		{
			get { return _rects; }
		}

		[Browsable( false )]
		public MissionArrayCollection	MissionArrayCollection
		{
			get
			{
				// Created on first access, including when LoadFromXml finds an "arrays" element.
				if(_missionArrayCollection == null)
					_missionArrayCollection = new MissionArrayCollection(this);

				return _missionArrayCollection;
			}
		}

		[Browsable( false )]
		public MissionSounds Sounds
		{
			get
			{
				return _sounds;
			}
		}

		[Browsable(false)]
		public MissionEffects Effects
		{
			get
			{
				// Returns a single shared instance: the constructor clears it, OpenMission loads
				// it and SaveToFile writes it, so a second open Mission shares the same effects.
				return MissionEffects.getInstance();
			}
		}

		/// <summary>
		/// Выбранная для мультиплеерной миссии армия
		/// Используется клиентом для создания бомбилки
		/// </summary>
		[Browsable(false)]
		public int SelectedArmyID
		{
			// Stays -1 unless a client sets it; getMPSelectedArmy uses it only when it lies
			// between 0 and Armies.Count - 1.
			get { return _selectedArmyID; }
			set { _selectedArmyID = value; }
		}

		/// <summary>
		/// Is this mission for dynamic campaign?
		/// If it is then campaign will be started with action editor option
		/// </summary>
		[Browsable(false)]
		public bool DynamicCampaign
		{
			get
			{
				// Reads campaign.xml on every access; the answer is false when the file is missing
				// or unreadable, when it has no Campaign element, or when DynamicCampaign is
				// absent there.
				string campaigns_folder = ACDataRequests.MissionsFullPath;
				if(Campaign.IsNotEmpty)
					campaigns_folder = Path.Combine(ACDataRequests.MissionsFullPath, Campaign.Value);
				string camp_file_name = Path.Combine(campaigns_folder,"campaign.xml");
				if(!File.Exists(camp_file_name))
					return false;

				XmlDocument xmlDoc = Xml.ReadXmlDocument(camp_file_name);
				if (xmlDoc != null)
				{
					XmlElement nodeCampaign = Xml.GetXmlElement(xmlDoc,"Campaign");
					if(nodeCampaign != null)
					{
						bool dynamic = Xml.GetValue(nodeCampaign ,"DynamicCampaign",false);
						return dynamic;
					}
				}

				return false;
			}
		}

		[Browsable(false)]
		public static MissionTemplateType TemplateType
		{
			// Static, so a template type set through SaveTemplate affects every Mission until it
			// is reset.
			get { return _missionTemplateType; }
			set { _missionTemplateType = value; }
		}

		[Browsable(false)]
		public static bool TemplateEditMode
		{
			// Static flag shared by all missions; the code shown here only stores it.
			get { return _bTemplateEditMode; }
			set { _bTemplateEditMode = value; }
		}

    private static MissionTemplateType _missionTemplateType = MissionTemplateType.NONE;
    private static bool _bTemplateEditMode = false;

		private IList GetVariants_Campaign()
		{
			// Lists the directory names under WW2_DATA\missions, skipping any with the Hidden
			// attribute; a missing missions folder makes Directory.GetDirectories throw.
			string missionsFolder = Path.Combine(WW2Options.Instance.Path.WW2_DATA, "missions");
			string[] directories = Directory.GetDirectories(missionsFolder);
			ArrayList variants = new ArrayList();
			foreach (string directory in directories)
			{
				FileSystemInfo info = new DirectoryInfo(directory);
				if ((info.Attributes & FileAttributes.Hidden) == 0)
					variants.Add(Path.GetFileName(directory));
			}
			return variants;
		}

		private IList GetVariants_Map()
		{
			return ACDataRequests.GetAvailableMaps();
		}

		private IList GetVariants_Raid()
		{
			return ACDataRequests.GetAvailableRaids();
		}

		private IList GetVariants_TimeLimit()
		{
			// Fixed set of time-limit choices; LoadFromXml uses "Inf" as the default.
			ArrayList variants = new ArrayList();
			variants.Add("5");
			variants.Add("10");
			variants.Add("15");
			variants.Add("20");
			variants.Add("25");
			variants.Add("30");
			variants.Add("Inf");
			return variants;
		}

		private IList GetVariants_Weather()
		{
			ArrayList variants = new ArrayList();
			// One choice per key of the shared weather preset table.
			foreach (string preset in WeatherPresets.Instance.Presets.Keys)
				variants.Add(preset);
			return variants;
		}

		private void ValueAfterChange_Map(StringVariant sender, string newValue)
		{
			// The order matters: LoadMapInfo first updates the texture file names and the statics
			// name, then statics, roads and trees are rebuilt, and the textures are disposed so
			// UpdateMissionTextures reloads them from the new files.
			LoadMapInfo(newValue);
			ReloadStatics();

			if (_roads != null)
			{
				_roads.Dispose();
				_roads = null;
			}

			ReloadTrees();
			_textures.DisposeTextures();

			if (MapChanged != null)
				MapChanged(this, EventArgs.Empty);
		}

		private void ValueAfterChange_MarkModified(StringVariant sender, string newValue)
		{
			SetModified();
		}

		/// <summary>
		/// Searches points, then rects, then zones, and returns the first element whose link type
		/// and element name match case-insensitively; null when nothing matches.
		/// </summary>
		public IMissionArrayElement FindArrayElement(string type, string name)
		{
			foreach (MissionPoint point in Points)
			{
				if (type.Equals(point.GetLinkStringType(), StringComparison.InvariantCultureIgnoreCase)
					&& name.Equals(point.ElementName, StringComparison.InvariantCultureIgnoreCase))
					return point;
			}

			foreach (MissionRect rect in Rects)
			{
				if (type.Equals(rect.GetLinkStringType(), StringComparison.InvariantCultureIgnoreCase)
					&& name.Equals(rect.ElementName, StringComparison.InvariantCultureIgnoreCase))
					return rect;
			}

			foreach (MissionQuadrilateral zone in Zones)
			{
				if (type.Equals(zone.GetLinkStringType(), StringComparison.InvariantCultureIgnoreCase)
					&& name.Equals(zone.ElementName, StringComparison.InvariantCultureIgnoreCase))
					return zone;
			}

			return null;
		}

		public float Height(int x, int y)
		{
			// Outside the 2048 x 2048 grid, or before the height field is loaded, the height is 0.
			// Example: a stored value of 0xdac + 320 gives 320 / 160 = 2.0.
			if (_textures.m_HeightField != null && 0 <= y && y < _mapTexHeight && 0 <= x && x < _mapTexWidth)
				return (_textures.m_HeightField[y * _mapTexWidth + x] - 0xdac) / 160f;

			return 0f;
		}

		public float MaxHeight
		{
			get
			{
				// Same conversion as Height, applied to the largest value found by LoadHeightMap.
				if (_textures.m_HeightField != null)
					return (_textures._maxHeight - 0xdac) / 160f;

				return 0f;
			}
		}

    /// <summary>
    /// Only proposes the next ID and does not reserve it: with _maxUnitId at 41, two calls both
    /// return 42 unless UpdateMaxUnitID(42) runs in between.
    /// </summary>
    public int GetNewUnitID()
    {
			return _maxUnitId + 1;
    }

		public void UpdateMaxUnitID(int unitId)
		{
			// Keeps the largest ID seen; smaller or equal values leave it unchanged.
			if (_maxUnitId < unitId)
				_maxUnitId = unitId;
		}

		/// <summary>
		/// Counts the groups of every army in the list, including the reserve army added by the
		/// constructor.
		/// </summary>
		public int GetGroupCount()
		{
			int count = 0;
			foreach (MissionArmy ma in Armies)
				count += ma.Groups.Count;

			if (MPType != eMPType.none && ALLOW_NET_ARMY_COMPOSITION)
			{
				foreach( MissionArmy ma in Armies )
				{
					if( ma.getMPArmyComposition() != null
						&& ma.getMPArmyComposition().Reserves != null
						&& ma.getMPArmyComposition().Reserves.Army != null
						&& ma.getMPArmyComposition().Reserves.Army.Groups != null )
					{
						foreach( MissionGroup gr in ma.getMPArmyComposition().Reserves.Army.Groups )
						{
							if( gr.Name.StartsWith( "Group" ) )
								++count;
						}
					}
				}
			}
			return count;
		}

		public string GetOriginalGroupName(string name)
		{
			// Keeps generating numbered names until GetGroup finds no group with that name; null
			// or "none" are returned unchanged because GetGroup does not match them.
			MissionGroup mg = GetGroup(name);
			while (mg != null)
			{
				name = UtilsUnsorted.MakeNewNumberedName_(name);
				mg = GetGroup(name);
			}

			return name;
		}

		/// <summary>
		/// Same loop as GetOriginalGroupName, using UtilsUnsorted.MakeNewNumberedName instead of
		/// MakeNewNumberedName_ to produce each candidate.
		/// </summary>
		public string GetOriginalGroupName2(string name)
		{
			MissionGroup mg = GetGroup(name);
			while (mg != null)
			{
				name = UtilsUnsorted.MakeNewNumberedName(name);
				mg = GetGroup(name);
			}

			return name;
		}

		/// <summary>
		/// Lookup order: each army's own groups, then the composition reserves, then the
		/// multiplayer reserves of each army when enabled; the first match is returned and null if
		/// none matches.
		/// </summary>
		public MissionGroup GetGroup(string groupName)
		{
			if (groupName == null || groupName == "none")
				return null;

			MissionGroup mg = null;
			foreach( MissionArmy curArmy in Armies )
			{
				mg = curArmy.GetGroup(groupName);
				if (mg != null)
					return mg;
			}

			foreach (MissionGroup groupr in ArmyComposition.Reserves)
			{
				// Reserve groups are matched case-insensitively against "Group_" plus the
				// requested name, and groups nested under reserve units are searched by the plain
				// name.
				if (groupr != null && String.Compare(groupr.Name, "Group_" + groupName, true) == 0)
					return groupr;

				foreach (MissionUnit unit in groupr.Units)
				{
					MissionGroup mgr = unit.GetGroup(groupName);
					if (mgr != null)
						return mgr;
				}
			}

			if (MPType != eMPType.none && ALLOW_NET_ARMY_COMPOSITION)
			{
				foreach (MissionArmy ma in Armies)
				{
					if (ma.getMPArmyComposition() != null && ma.getMPArmyComposition().Reserves != null)
					{
						foreach (MissionGroup group in ma.getMPArmyComposition().Reserves)
						{
							// Multiplayer reserve groups are matched case-insensitively against
							// the plain name, without the "Group_" prefix used above.
							if (group != null && String.Compare(group.Name, groupName, true) == 0)
								return group;

							foreach (MissionUnit unit in group.Units)
							{
								MissionGroup mg1 = unit.GetGroup(groupName);
								if (mg1 != null)
									return mg1;
							}
						}
					}
				}
			}

			return mg;
		}

		public MissionUnit GetUnit(string unitName)
		{
			if (unitName == null || unitName == "none")
				return null;
			
			//Просматриваются все армии
			foreach (MissionUnit mu in AllUnitsEnumerator)
			{
				// Case-sensitive, exact name match; the first unit found across all armies wins.
				if (mu.Name == unitName)
					return mu;
			}
      
			return null;
		}

		/// <summary>
		/// Collects groups from every army whose units all report IsHuman; a group with no units
		/// also qualifies, since the flag starts as true.
		/// </summary>
		public ArrayList GetFreeHumanGroups()
		{
			ArrayList freeGroup = new ArrayList();
			foreach (MissionArmy army in Armies)
			{
				foreach (MissionGroup mg in army.Groups)
				{
					bool bIsHuman = true;
					foreach (MissionUnit unit in mg.Units)
                    {
                        if ( !unit.IsHuman() )
						{
							bIsHuman = false;
							break;
						}
					}
					if( bIsHuman )
						freeGroup.Add(mg);
				}
			}
			return freeGroup;
		}

		public void Dispose()
		{
			// Disposes every unit of every army, then the map textures and roads; both of these
			// are set to null afterwards.
			foreach (MissionUnit unit in AllUnitsEnumerator)
				unit.Dispose();

			if(_textures != null)
			{
				_textures.Dispose();
				_textures = null;
			}

			if( _roads != null )
			{
				_roads.Dispose();
				_roads = null;
			}
		}

		/// <summary>
		/// Пометка миссии как изменённой
		/// </summary>
		public void SetModified()
		{
			Modified = true;
		}

		/// <summary>
		/// Изменённая миссия не равна сохранённой
		/// </summary>
		[Browsable(false)]
		public bool Modified
		{
			get { return _modified; }
			set { _modified = value; }
		}

		[Browsable(false)]
		public bool GeneratorMode
		{
			get { return _generatorMode; }
			set { _generatorMode = value; }
		}

		public void verify(StringBuilder result)
		{
			// Appends one line per problem and stops at nothing: camera links, a missing map, and
			// in multiplayer the net spawn and at least one playable army, then each army's own
			// checks.
			if (CameraCurrentPosition.IsNullReference())
				result.AppendLine("CameraCurrentPosition has null reference to a rect or a point");

			if (CameraCurrentTarget.IsNullReference())
				result.AppendLine("CameraCurrentTarget has null reference to a rect or a point");

			if(Map.Value == null || Map.Value.Length <= 0 )
				result.AppendLine("Mission does not have a map");

			if (_mpType != MissionEditor.Objects.Mission.eMPType.none)
			{
				NetSpawn.verify(result);

				bool mpArmy = false;
				foreach (MissionArmy army in _armies)
				{
					if (army.IsMPPlayableArmy())
						mpArmy = true;
				}
				if (!mpArmy)
					result.AppendLine("There are no playable armies in the multiplayer mission");
			}

			foreach (MissionArmy army in _armies)
			{
				army.verify(result);
			}
		}

		/// <summary>
		/// Загрузить миссию из XML-документа
		/// </summary>
		/// <param name="nodeMission"></param>
		public void LoadFromXml(XmlElement nodeMission)
		{
      // Reads the common section, composition, rects, points, zones, arrays, camera, supports and
      // armies, player army, diplomacy, tractor links and net spawn in this order. It does not
      // load map info or trees; OpenMission calls those afterwards.
      XmlElement nodeCommon = Xml.GetXmlElement(nodeMission, "common");
      if (nodeCommon != null)
      {
        // The title read here is replaced by the folder name when loading goes through
        // LoadFromXml(string).
        _folder	= Xml.GetValue(nodeCommon, "Title", "Noname");
        Map.SetValue(Xml.GetValue(nodeCommon, "Map", ""), false);
        Raid.SetValue(Xml.GetValue(nodeCommon, "Raid", ""), false );
        XmlElement nodeDate = Xml.GetXmlElement(nodeCommon, "Date");
        if (nodeDate != null)
          Date.LoadFromXml(nodeDate);

				string sWeather = Xml.GetValue( nodeCommon, "Weather", "default" );
				Weather.SetValue( sWeather, false );

        // Territory is parsed from a text value; the default matches the constructor's 512, 512,
        // 1024, 1024.
        StringParser.GetConvertedValueTo(Territory, Xml.GetValue(nodeCommon, "Territory", "512 512 1024 1024"));
        
        XmlElement nodeMPType = Xml.GetXmlElement( nodeCommon, "MPType" );
        // A missing MPType element means a single-player mission with the default of 2 players.
        if ( nodeMPType == null )
        {
          _mpType = eMPType.none;
					_mpMaxPlayers = 2;
        }
        else
        {
          _mpType = (eMPType) StringParser.GetConvertedValue(_mpType, nodeMPType.InnerText);
					_mpMaxPlayers = (int)Xml.GetAttrValue(nodeMPType, "maxplayers", 2);
        }

				_manualComposition			= Xml.GetValue(nodeCommon, "ManualComposition", false);
				// OutdateReserveDetachment and AllowTimeLimitChange default to true when absent,
				// ManualComposition to false.
				_outdateReserveDetachment	= Xml.GetValue(nodeCommon, "OutdateReserveDetachment", true);
				_allowTimeLimitChange			= Xml.GetValue(nodeCommon, "AllowTimeLimitChange", true);
				TimeLimit.SetValue( Xml.GetValue( nodeCommon, "TimeLimit", "Inf" ), false );
      }
      else
        _mpType = eMPType.none;

      // Загрузка составов подкреплений армий пользователя
      _armyComposition.LoadFromXml( nodeMission );

      // Загрузка прямоугольников.
      XmlElement nodeRects = Xml.GetXmlElement(nodeMission, "rects");
      XmlNodeList nodes = Xml.GetChildElementsByName(nodeRects, "rect");
      foreach (XmlElement node in nodes)
      {
        // Loaded rects are added after the Territory rect created by the constructor, and the list
        // is sorted afterwards.
        MissionRect rect = new MissionRect(Rects);
        rect.LoadFromXml(node);
        _rects.Add(rect);
      }
      _rects.Sort();

			//загрузка контрольных точек не входящих в состав армий
			XmlElement nodePoints = Xml.GetXmlElement(nodeMission, "points");
			XmlNodeList Pointnodes = Xml.GetChildElementsByName(nodePoints, "point");

			foreach (XmlElement node in Pointnodes)
			{
				// Points not owned by any army; each is created with both the mission and the
				// points collection before loading.
				MissionPoint point = new MissionPoint(this, _points);
					
				point.LoadFromXml(node);
				_points.Add(point);
			}

			//загрузка зон не входящих в состав армий
			XmlElement nodeZones = Xml.GetXmlElement(nodeMission, "zones");
			XmlNodeList Zonenodes = Xml.GetChildElementsByName(nodeZones, "zone");

			foreach (XmlElement node in Zonenodes)
			{
				MissionQuadrilateral zone = new MissionQuadrilateral(Zones);

				zone.LoadFromXml(node);
				_zones.Add(zone);
			}

			XmlElement nodeArrays = Xml.GetXmlElement( nodeMission, "arrays" );
			if( nodeArrays != null )
				MissionArrayCollection.LoadFromXml( nodeArrays );

      // Camera position and target default to "0 0 0" when the elements are missing.
      if ( nodeCommon != null )
      {
        // Позиция камеры, цель камеры
        StringParser.GetConvertedValueTo(CameraCurrentPosition, Xml.GetValue(nodeCommon, "CameraInitialPosition", "0 0 0"));
        StringParser.GetConvertedValueTo(CameraCurrentTarget, Xml.GetValue(nodeCommon, "CameraInitialTarget", "0 0 0") );
      }

			// Must run after _mpType is set above, because each army is created with a multiplayer
			// flag taken from MPType.
			LoadSupportsAndArmyFromXML(nodeMission);

      // Resolves the player army again with the same default of 1 that LoadSupportsAndArmyFromXML
      // already used.
      int nArmyPlayerId = nodeCommon != null ? Xml.GetValue(nodeCommon, "PlayerArmy", 1) : 1;;
      _playerArmy = Armies.GetArmy(nArmyPlayerId);

			if (nodeCommon != null)
				_diplomacy.LoadFromXml(nodeCommon);

			//Trigger objects refences
			foreach (MissionUnit mu in AllUnits)
			{
				MissionUnit un = mu.GetUnitToAttach();
				if (un != null)
					un.Tractor = mu;
			}


			//net spawn
			XmlElement nodeNetspawn = Xml.GetXmlElement(nodeMission, "netspawn");
			if (nodeNetspawn != null )
			{
				_netSpawn.LoadFromXml(nodeNetspawn);
			}

			// Cleared last because setters and handlers called during loading may have marked the
			// mission modified.
			Modified = false;
		}

		/// <summary>
		/// Load supports and armies from the mission XML node
		/// </summary>
		/// <param name="nodeMission"></param>
		public void LoadSupportsAndArmyFromXML(XmlElement nodeMission )
		{
			//Supports
			{
				// Every support child of the mission element is loaded and added through
				// AddFromXml.
				XmlNodeList nodes = Xml.GetChildElementsByName(nodeMission, "support");
				foreach (XmlElement node in nodes)
				{
					Support support = new Support(this);
					support.LoadFromXml(node);
					Supports.AddFromXml(support);
				}
			}

			//Armys
			{
				XmlNodeList nodes = Xml.GetChildElementsByName( nodeMission, "army" );
				foreach( XmlElement node in nodes )
				{
					// A missing ArmyId gives index 1; the army is added to the list before it
					// loads its own content.
					int nArmyIndex = Xml.GetValue( node, "ArmyId", 1 );
					MissionArmy army = new MissionArmy( this, nArmyIndex, MPType != eMPType.none );
					Armies.AddArmyWoCmd( army, false );
					army.LoadFromXml( node );
				}
			}
			{
				XmlElement commonNode = Xml.GetXmlElement( nodeMission, "common" );
				// Player army index from the common section, 1 when the section or value is
				// absent.
				int nArmyPlayerId = commonNode != null ? Xml.GetValue( commonNode, "PlayerArmy", 1 ) : 1;
				_playerArmy = Armies.GetArmy( nArmyPlayerId );
			}
		}

		/// <summary>
		/// Сохранить миссию (без шаблона) в XML-документ
		/// </summary>
		/// <param name="nodeMission"></param>
		public void SaveToXml(XmlElement nodeMission)
		{
			// NONE writes the full common section; MISSION_TEMPLATE writes only map, raid,
			// territory and camera; ARMY_TEMPLATE writes no common section at all.
			XmlElement nodeCommon = null;
			if( TemplateType == MissionTemplateType.NONE )
			{
				nodeCommon = Xml.CreateNode(nodeMission, "common");
				Xml.AppendNode( nodeCommon, "Title", Name );
				Xml.AppendNode(nodeCommon, "Map", Map.ToString());
				Xml.AppendNode( nodeCommon, "Raid", Raid.ToString() );
				XmlElement nodeDate = Xml.CreateNode(nodeCommon, "Date");
				Date.SaveToXml(nodeDate);
        Xml.AppendNode( nodeCommon, "Territory", Territory.ToString() );
				Xml.AppendNode( nodeCommon, "Weather", Weather.Value );

				Xml.AppendNode( nodeCommon, "MaxUnitID", _maxUnitId );
      
        // Single-player missions keep camera, player army and composition flags; multiplayer
        // missions write a netspawn element and the time limit instead.
        if( _mpType == eMPType.none )
        {
          if ( !CameraCurrentPosition.IsNullReference() )
            Xml.AppendNode( nodeCommon, "CameraInitialPosition", CameraCurrentPosition.ToString() );
          if ( !CameraCurrentTarget.IsNullReference() )
            Xml.AppendNode( nodeCommon, "CameraInitialTarget", CameraCurrentTarget.ToString() );
          Xml.AppendNode( nodeCommon, "PlayerArmy", PlayerArmyIndex.ToString() );
          Xml.AppendNode( nodeCommon, "ManualComposition", _manualComposition );
					Xml.AppendNode( nodeCommon, "OutdateReserveDetachment", _outdateReserveDetachment );
        }
        else
        {
					XmlElement nodeNetSpawn = Xml.CreateNode( nodeMission, "netspawn" );
					_netSpawn.SaveToXml(nodeNetSpawn);

					Xml.AppendNode( nodeCommon, "AllowTimeLimitChange", AllowTimeLimitChange );
					Xml.AppendNode( nodeCommon, "TimeLimit", TimeLimit );
        }
        // MPType is always written; the maxplayers attribute only for multiplayer, and LoadFromXml
        // falls back to 2 without it.
        XmlNode nodeType = Xml.AppendNode( nodeCommon, "MPType", _mpType.ToString() );

       if( _mpType != eMPType.none )
       {
       Xml.AppendAttribute( nodeType, "maxplayers", _mpMaxPlayers.ToString() );
       }
			}
			else if( TemplateType == MissionTemplateType.MISSION_TEMPLATE )
			{
				nodeCommon = Xml.CreateNode(nodeMission, "common");
				Xml.AppendNode( nodeCommon, "Map", Map.ToString() );
				Xml.AppendNode( nodeCommon, "Raid", Raid.ToString() );
				Xml.AppendNode( nodeCommon, "Territory", Territory.ToString() );
	      
				if ( !CameraCurrentPosition.IsNullReference() )
					Xml.AppendNode( nodeCommon, "CameraInitialPosition", CameraCurrentPosition.ToString() );
				if ( !CameraCurrentTarget.IsNullReference() )
					Xml.AppendNode( nodeCommon, "CameraInitialTarget", CameraCurrentTarget.ToString() );
			}

			// Rects, points, zones, arrays, the army composition, diplomacy and supports are
			// skipped for army templates.
			if( TemplateType != MissionTemplateType.ARMY_TEMPLATE )
			{
				XmlElement nodeRects = Xml.CreateNode( nodeMission, "rects" );
				foreach( MissionRect rect in _rects )
				{
					// Territory is already stored in the common section, so it is left out of the
					// rect list.
					if( rect != Territory )
					{
						XmlElement nodeRect = Xml.CreateNode( nodeRects, "rect" );
						rect.SaveToXml( nodeRect );
					}
				}

				// сохранение опорных точек
				XmlElement nodePoints = Xml.CreateNode(nodeMission, "points");
				foreach (MissionPoint point in _points)
					point.SaveToXml(nodePoints);

				// сохранение зон
				XmlElement nodeZone = Xml.CreateNode(nodeMission, "zones");
				foreach (MissionQuadrilateral zone in _zones)
					zone.SaveToXml(nodeZone);

				if( _missionArrayCollection != null )
				{
					XmlElement nodeArrays = Xml.CreateNode( nodeMission, "arrays" );
					_missionArrayCollection.SaveToXml( nodeArrays );
				}

				// The army composition is written only for single-player missions.
				if( _mpType == eMPType.none )
					ArmyComposition.SaveToXml( nodeMission );

				if( TemplateType == MissionTemplateType.NONE )
				{
					// Diplomacy goes into the common section, which exists here because
					// TemplateType is NONE.
					if( _mpType == eMPType.none )
						_diplomacy.SaveToXml( nodeCommon );

					foreach( Support support in Supports )
						support.SaveToXml( nodeMission );
				}
      }

			//Armies
			if( TemplateType != MissionTemplateType.MISSION_TEMPLATE )
			{
				foreach( MissionArmy army in _armies )
				{
					if( !army.IsNonGameArmy() )
					{
						XmlElement nodeArmy = Xml.CreateNode( nodeMission, "army" );
						army.SaveToXml( nodeArmy );
					}
				}
			}

			// Templates write supports here, since the block above writes them only for full
			// missions.
			if( TemplateType == MissionTemplateType.ARMY_TEMPLATE || TemplateType == MissionTemplateType.MISSION_TEMPLATE )
			{
				foreach( Support support in Supports )
				{
					support.SaveToXml( nodeMission );
				}
			}
		}

		/// <summary>
		/// Загрузить миссию из файла (полям классов присоединяются загруженные значения)
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		public bool LoadFromFile(string fileName)
		{
			// Only the exact extension ".xml" is accepted; the comparison is case-sensitive, so
			// ".XML" is logged as an unknown type and rejected.
			string ext = Path.GetExtension(fileName);
			if (ext == ".xml")
			{
				if (!LoadFromXml(fileName))
					return false;
			}
			else
			{
				Log.WriteLog("Unknown file type: " + ext, "Error");
				return false;
			}
			return true;
		}

		private void LoadMapInfo( string newValue )
		{
			// Reads the map's load file; on success the texture file names are taken from it,
			// relative to the map folder, and otherwise they are all cleared, so
			// UpdateMissionTextures loads nothing.
			string mapInfoFolder_ = Path.Combine( ACDataRequests.MapsFullPath, newValue );

			MapLoadInfo LoadInfo = new MapLoadInfo();
			Editor.SectFile.ISectFile ini = MapLoadInfo.Open(Path.Combine(mapInfoFolder_, JavaPaths.MISSION_FILENAMELOADINI_WO_DELIMITER));
			if (ini != null)
			{
				LoadInfo.LoadFromSectFile(ini);
				_textures.m_texMap_FileName = Editor.UtilsUnsorted.PathCombine(mapInfoFolder_, LoadInfo.Maintex);
				_textures.m_texHF_FileName = Editor.UtilsUnsorted.PathCombine(mapInfoFolder_, LoadInfo.NearHF);
        _textures.TexTypesAi_FileName = Editor.UtilsUnsorted.PathCombine(mapInfoFolder_, LoadInfo.TypesAi); // карта с типами грунта для конкретной территории. Используется в физике движения бомбилки
        _textures.TexTypeMap_FileName = Editor.UtilsUnsorted.PathCombine(mapInfoFolder_, LoadInfo.TypeMap);
				_actorsStaticFileName = "actors.static";
			}
			else
			{
				_textures.m_texMap_FileName = null;
				_textures.m_texHF_FileName = null;
        _textures.TexTypesAi_FileName = null;
        _textures.TexTypeMap_FileName = null;
        _actorsStaticFileName = null;
			}
		}

		/// <summary>
		/// Сохранить миссию (без шаблона) в файл
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		public void SaveToFile(string fileName)
		{
			// The XML goes to fileName, but ambient.xml and effects.xml are placed next to the
			// FileName property; Save passes FileName, so both folders are the same there.
			SaveToXml(fileName);

			_sounds.SaveToFile(Path.Combine(Path.GetDirectoryName(FileName), "ambient.xml"));
			string effectsFile = Path.Combine(Path.GetDirectoryName(FileName), "effects.xml");
			MissionEffects.getInstance().SaveToFile(effectsFile);
		}

		/// <summary>
		/// Сохранить миссию (без шаблона) в XML-файл
		/// </summary>
		/// <param name="fileName">Имя файла</param>
		public void SaveToXml(string fileName)
		{
			// Builds a new document with a "mission" root and writes it to fileName.
			XmlDocument xmlDoc = new XmlDocument();
			XmlElement nodeMission = Xml.CreateNode(xmlDoc,"mission");
			SaveToXml(nodeMission);
			Xml.WriteXmlDocument(xmlDoc, fileName);
		}

		/// <summary>
		/// Load mission from a XML file
		/// </summary>
		public bool LoadFromXml(string fileName)
		{
			XmlDocument xmlDoc = Xml.ReadXmlDocument(fileName);
			if (xmlDoc != null)
			{
				XmlElement nodeMission = Xml.GetXmlElement(xmlDoc, "mission");
				LoadFromXml(nodeMission);

				string missionFolder = Path.GetDirectoryName(fileName);
				string campaignFolder = Path.GetDirectoryName(missionFolder);
				string mission_name = Path.GetFileName(missionFolder);
				string campaign_name = Path.GetFileName(campaignFolder);

				_folder = mission_name;
				Campaign.SetValue(campaign_name, false);

				return true;
			}
			return false;
		}

		#region Saving mission
		/// <summary>
		/// Returns null on success, or text listing the problems; exceptions are caught and turned
		/// into that text, and the mission stays modified if any text was collected.
		/// </summary>
		public string Save()
		{
			StringBuilder result = new StringBuilder();
			try
			{
				// These checks throw InvalidOperationException, which the catch below turns into
				// the returned message.
				if( Campaign.IsEmpty )
					throw new InvalidOperationException( "Mission cannot be saved, because campaign was not chosen. Choose mission campaign in Mission properties" );

				string path = Path.GetFullPath( Path.Combine( ACDataRequests.MissionsFullPath, Campaign.Value ) );
				if(!Directory.Exists(path))
					throw new InvalidOperationException("Mission cannot be saved, because directory " + path + " does not exist. Choose another mission campaign in Mission properties or create the directory");

				string missionFullPathName = FileName;
				Log.WriteLog("Saving mission to " + missionFullPathName);
        
				//Check units that have no bptSet
				foreach(MissionUnit unit in AllUnitsEnumerator)
				{
					// Non-human units whose bpSet is "_empty_" are reported, but the save still
					// goes on.
					if (unit.IsHuman()==false &&  unit.BpSet.BpSetName.Value=="_empty_")
						result.Append("Unit has no bpSet: " + unit.Data.fullName + Environment.NewLine);
				}

				string missionBaseFolder = Path.GetDirectoryName( missionFullPathName );
				// CreateDirectory does nothing when the folders already exist.
				Directory.CreateDirectory(missionBaseFolder);

				//Creating history folder
				string historyFolder = Path.Combine(missionBaseFolder, "history");
				Directory.CreateDirectory(historyFolder);

				//Saving mission
				SaveToFile( missionFullPathName );

				//Backup
				MakeBackup(missionFullPathName, historyFolder);

				try
				{
					// A mission without a trigger document gets one with an "init" trigger before
					// saving; trigger errors are collected, not thrown.
					if (TriggerDoc == null)
					{
						TriggerDoc = new TriggerDoc(this);
						TriggerDoc.AddNewTrigger("init");
					}

					TriggerDoc.Save();
				}
				catch (Exception ex)
				{
					result.Append(ex + Environment.NewLine);
				}				
        
				// Any collected message, including the unit warnings, leaves Modified true and
				// logs a failed save.
				if(result.Length <= 0)
				{
					Modified = false;
					Log.WriteLog("Mission saved");
				}
				else
				{
					Log.WriteLog("Mission save failed");
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				result.Append(ex.Message);
				result.Append(" Check readonly attributes");
			}
			catch (InvalidOperationException ex)
			{
				//User defined error
				result.Append(ex.Message);
			}
			catch (Exception ex)
			{
				result.Append(ex);
			}
			if(result.Length > 0)
				return result.ToString();
			return null;
		}

		/// <summary>
		/// The static TemplateType is set only for this save and is reset to NONE in finally, even
		/// when writing throws.
		/// </summary>
		public void SaveTemplate(string fullFileName, MissionTemplateType templateType)
		{
			string dir = Path.GetDirectoryName( fullFileName );
			Directory.CreateDirectory( dir );
			TemplateType = templateType;
			try
			{
				SaveToXml( fullFileName );
			}
			finally
			{
				TemplateType = MissionTemplateType.NONE;
			}
		}

		/// <summary>
		/// Backups are trimmed only when more than this many exist before a copy.
		/// </summary>
		private const int MAX_BACKUP_FILES_LIMIT = 10;
		/// <summary>
		/// Copies the mission, trigger and ambient files into the history folder with a timestamp
		/// suffix; any failure is logged and does not stop the save.
		/// </summary>
		private static void MakeBackup(string fullFileName, string historyFolder)
		{
			//Back up
			try
			{
				// Each part is padded to width 2 with spaces, which are then replaced by '0'; a
				// month of 3 becomes " 3" and then "03".
				string dt = String.Format("{0,2}_{1,2}_{2,2}_{3,2}_{4,2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute).Replace(' ','0');

				//Copy mission
				string triggerFullFileName = Path.Combine(Path.GetDirectoryName(fullFileName), "trigger.ini");
				string ambientFullFileName = Path.Combine(Path.GetDirectoryName(fullFileName), "ambient.xml");

				DirectoryInfo historyFolderInfo = new DirectoryInfo(historyFolder);

				if (File.Exists(fullFileName))
				{
					string mFileName = Path.Combine(historyFolder, "mission_" + dt + ".xml");

					// The count is taken before copying: with 10 backups none is removed and the
					// copy makes 11; on the next save 11 > 10 removes one, so the folder settles
					// at 11 files. A save in the same minute overwrites the same name.
					FileInfo[] files = historyFolderInfo.GetFiles("mission_*.xml");
					if (files.Length > MAX_BACKUP_FILES_LIMIT)
					{
						//Remove oldest
						RemoveOldestFile(files);
					}

					File.Copy(fullFileName, mFileName,true);
				}

				if (File.Exists(triggerFullFileName))
				{
					string tFileName = Path.Combine(historyFolder, "trigger_"+dt+".ini");

					FileInfo[] files = historyFolderInfo.GetFiles("trigger_*.ini");
					if (files.Length>MAX_BACKUP_FILES_LIMIT)
					{
						//Remove oldest
						RemoveOldestFile(files);
					}

					File.Copy(triggerFullFileName, tFileName,true);
				}

				if (File.Exists(ambientFullFileName))
				{
					string tFileName = Path.Combine(historyFolder, "ambient_" + dt + ".xml");

					FileInfo[] files = historyFolderInfo.GetFiles("ambient_*.xml");
					if (files.Length>MAX_BACKUP_FILES_LIMIT)
					{
						//Remove oldest
						RemoveOldestFile(files);
					}

					File.Copy(ambientFullFileName, tFileName,true);
				}
			}
			catch (Exception ex)
			{
				Log.WriteLog(ex);
			}
		}

		/// <summary>
		/// Picks the file with the earliest LastWriteTimeUtc and deletes it; a failed delete is
		/// logged.
		/// </summary>
		private static void RemoveOldestFile(FileInfo[] files)
		{
			//find the oldest file
			FileInfo oldest = null;
			foreach (FileInfo info in files)
			{
				if (oldest==null || oldest.LastWriteTimeUtc > info.LastWriteTimeUtc)
					oldest = info;
			}

			if (oldest!=null)
			{
				try
				{
					oldest.Delete();
				}
				catch (Exception ex)
				{
					Log.WriteLog(ex);
				}
			}
		}
		#endregion

		#region Rects
		/// <summary>
		/// Возвращает колличество прямоугольников
		/// </summary>
		/// <returns>Colluction.Count</returns>
		public int GetRectsCount()
		{
			return _rects.Count;
		}


		public MissionPoint GetPointByName(string name)
		{
			// Exact, case-sensitive name match; the first match is returned and null otherwise.
			// GetRectByName and GetZoneByName work the same way on their collections.
			foreach(MissionPoint point in _points)
				if(point.Name == name)
					return point;

			return null;
		}

		public MissionRect GetRectByName(string name)
		{
			foreach ( MissionRect rect in _rects )
				if ( rect.Name == name )
					return rect;

			return null;
		}

		public MissionQuadrilateral GetZoneByName(string name)
		{
			foreach(MissionQuadrilateral zone in _zones)
				if(zone.Name == name)
					return zone;

			return null;
		}

		#endregion

		//CONTEXT MENU
		public System.Windows.Forms.ContextMenu GetContextMenu()
		{
			System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();

			// "Add Army" is offered only in the units edit mode, with Insert as its shortcut; the
			// statistic item is always present.
			if (EditorLogic.Selection.Instance.EditMode == EditMode.Units)
			{
				System.Windows.Forms.MenuItem miAddArmy = new System.Windows.Forms.MenuItem("Add Army");
				miAddArmy.Click+=new EventHandler(OnAddArmy);
				miAddArmy.Shortcut= Shortcut.Ins;
				cm.MenuItems.Add(miAddArmy);
			}

			MenuItem miStatistic = new MenuItem("Save statistic to file");
			miStatistic.Click += new EventHandler(OnSaveStatistic);
			cm.MenuItems.Add(miStatistic);

			return cm;
		}

		private void OnAddArmy(object sender, EventArgs e)
		{
			Armies.AddArmy();
		}
		
		/// <summary>
		/// Counts only units with a non-empty classification, keyed by classification or full name;
		/// any other statisticType puts them all under "unknown".
		/// </summary>
		public PropertyTable GetStatistic(string statisticType)
		{
      Hashtable hash = new Hashtable();

			foreach (MissionUnit unit in AllUnits)
			{
				if (!unit.Classification.IsEmpty)
				{
					string type = "unknown";
					if (statisticType=="Classification") type = unit.Classification.Value;
					if (statisticType=="FullName") type = unit.FullName;

					IntObject val = hash[type] as IntObject;
					if (val==null)
					{
						val = new IntObject(0);
						hash[type] = val;
					}

					val.Increment();
				}
			}

			PropertyTable table = new PropertyTable(statisticType);
      
      // UnitCount counts every unit, classified or not; example: three units classified "Tank" and
      // one unclassified give UnitCount 4 and Tank 3.
      if (statisticType=="Classification")
      {
        PropertySpec spec = new PropertySpec("UnitCount", typeof(int), statisticType);
        spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
        table.Properties.Add(spec);
        table["UnitCount"] = AllUnits.Count;
      }

			foreach (DictionaryEntry entry in hash)
			{
				//Класс
				PropertySpec spec = new PropertySpec((string)entry.Key, typeof(int), statisticType);
        spec.Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
        table.Properties.Add(spec);
				table[(string)entry.Key] = ((IntObject)entry.Value).value;
			}

			return table;
		}

		/// <summary>
		/// Writes both statistic tables as sections of statistic.ini in the mission folder taken
		/// from FileName.
		/// </summary>
		private void OnSaveStatistic(object sender, EventArgs e)
		{
			PropertyTable[] tables = new PropertyTable[] {Statistic, StatisticFull}; 

			SectFile ini = new SectFile(Editor.SectFile.Factory.SectFileFactory_Linear.Instance);
			
			foreach (PropertyTable table in tables)
			{
				ISection section = ini.AddSection(table.Name);
				foreach (PropertySpec spec in table.Properties)
				{
					section.AddValue(spec.Name, table[spec.Name].ToString());
				}
			}

			ini.Write(Path.Combine(Path.GetDirectoryName(FileName), "statistic.ini"));
		}

		#region IGetTreeNode Members
		/// <summary>
		/// Builds the tree of game armies; in a single-player mission the reserves appear under the
		/// player army, and each towed unit gets a tractor child node.
		/// </summary>
		public TreeNode GetTreeNode()
		{
			TreeNode treeNode = new TreeNode(GetTreeNodeTitle());
			treeNode.Tag = this;
		  
			//Добавить армии
			foreach (MissionArmy army in Armies)
			{
        if( !army.IsNonGameArmy() )
        {
          TreeNode armyTreeNode = army.GetTreeNode();
          treeNode.Nodes.Add(armyTreeNode);

          if ( MPType == eMPType.none && army == _playerArmy )
          {
            TreeNode nd = ArmyComposition.Reserves.GetTreeNode();
            armyTreeNode.Nodes.Add( nd );
          }
          foreach ( MissionGroup gr in army.Groups )
          {
            foreach ( MissionUnit unit in gr.Units )
            {
              if ( unit.Tractor != null )
              {
                TreeNode nd = TreeViewHelper.FindNode( treeNode, unit, true );
                if ( nd != null )
                {
                  TreeNode _tractorNode = new TreeNode();
                  _tractorNode.Checked = true;
                  _tractorNode.ForeColor = nd.ForeColor;
                  _tractorNode.Tag = new TractorView( unit.Tractor );
                  nd.Nodes.Add( _tractorNode );
                }
              }
            }
          }
        }
			}
		  // The composition node is shown for single-player missions and the net spawn node for
		  // multiplayer ones.
		  if(MPType == eMPType.none)
		  {
		    //Добавить состав дивизиона (division-модель, где дивизион - это не просто группа)
		    TreeNode armyCompositionTreeNode = ArmyComposition.GetTreeNode();
		    treeNode.Nodes.Add(armyCompositionTreeNode);
		  }
		  else
		  {
        TreeNode _armyNetNode = _netSpawn.GetTreeNode();
        treeNode.Nodes.Add( _armyNetNode );
		  }
			treeNode.Checked = true;
			return treeNode;
		}
		#endregion

		#region ITreeNodeTitle Members
		public string GetTreeNodeTitle()
		{
			return Name;
		}
		#endregion

		/// <summary>
		/// Disposes the height and isoline textures and rebuilds them; the cached height field
		/// array is kept, so only the colors and isolines are recalculated.
		/// </summary>
		public void RecalcIsolines(Device device)
		{
			if (_textures.m_texHF != null)
			{
				_textures.m_texHF.Dispose();
				_textures.m_texIsoline.Dispose();
			}

			_textures.m_texHF = null;
			_textures.m_texIsoline = null;
			
			UpdateMissionTextures(device);
		}

		/// <summary>
		/// Each texture is loaded only when it is missing and its file name is known; the height
		/// textures also require the map texture to be loaded first.
		/// </summary>
		public void UpdateMissionTextures(Device device)
		{
			//Update map
			if (_textures.m_texMap == null && _textures.m_texMap_FileName != null)
			{
				//Attempt to remove colored "InvalidOperation" pieces
				//Call the garbage collector
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();

                using ( Stream sr = SFSImageReader.Load(_textures.m_texMap_FileName) )
                {
                    // The stream is read twice, for the full texture and for the small copy, so it
                    // is rewound before each read.
                    sr.Seek( 0, SeekOrigin.Begin );
                    _textures.m_texMap = TexLoaderTools.FromStreamDxt( device, sr, 3, _mapTexWidth, _mapTexHeight );

                    // Call the garbage collector again!
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

                    sr.Seek( 0, SeekOrigin.Begin );
                    // Calculating average color
                    using ( Texture texAvColor = TextureLoader.FromStream( device, sr, 16, 16,
                        1, Usage.None, Format.Unknown, Pool.SystemMemory, Filter.Linear, Filter.None, 0 ) )
                    {
                        // The same image is loaded again at 16 x 16 only to compute an average
                        // color.
                        _textures.ReCalcAvgColor( texAvColor );
                    }
                }
			}

      // Типы грунта для конкрентной территории
      if ( _textures.m_texTypesAi == null && _textures.TexTypesAi_FileName != null )
      {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        using ( Stream sr = SFSImageReader.Load( _textures.TexTypesAi_FileName ) )
        {
          _textures.m_texTypesAi = TexLoaderTools.FromStreamDxt( device, sr, 3 );
        }
      }

      // Карта типов грунта (дла демонстрации работы алгоритма)
      if(_textures.m_texTypeMap == null && _textures.TexTypeMap_FileName != null)
      {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        using (Stream sr = SFSImageReader.Load(_textures.TexTypeMap_FileName))
        {
          _textures.m_texTypeMap = TexLoaderTools.FromStreamDxt(device, sr, 3);
        }
      }

			if (_textures.m_texHF == null && _textures.m_texHF_FileName != null && null != _textures.m_texMap)
			{
				//Attempt to remove colored "InvalidOperation" pieces
				//Call the garbage collector
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();

				// The height field array is loaded once and cached; later rebuilds reuse it.
				if (_textures.m_HeightField == null)
					_textures.m_HeightField = LoadHeightMap(_textures.m_texHF_FileName, _mapTexWidth, _mapTexHeight, out _textures._maxHeight);

				// The height texture has one level; the isoline texture has four levels, each
				// filled separately by RecalcIsoline at its own size.
				Texture _texHF = new Texture(device, _mapTexWidth, _mapTexHeight, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
				Texture _texIsoline = new Texture(device, _mapTexWidth, _mapTexHeight, 4, Usage.None, Format.A8R8G8B8, Pool.Managed);

				UpdateHeightFieldTextures(_mapTexWidth, _texHF, _texIsoline);

				_textures.m_texHF = _texHF;
				_textures.m_texIsoline = _texIsoline;
			}
		}

		/// <summary>
		/// Colors each height-field pixel into the height texture, then draws isolines into every
		/// level of the isoline texture.
		/// </summary>
		private void UpdateHeightFieldTextures(int texSize, Texture texHeightMap, Texture texIsolines)
		{
			Microsoft.DirectX.GraphicsStream gs_HF = texHeightMap.LockRectangle( 0, LockFlags.Discard );
			try
			{
        unsafe
        {
				int* dstHF = (int*)gs_HF.InternalData;

				//Всё ввиде коэффициентов (255 = 1)
				int AH = MissionEditorPlugin.Options.Drawing.Color1.A;
				int RH = MissionEditorPlugin.Options.Drawing.Color1.R;
				int GH = MissionEditorPlugin.Options.Drawing.Color1.G;
				int BH = MissionEditorPlugin.Options.Drawing.Color1.B;
				int AL = MissionEditorPlugin.Options.Drawing.Color2.A;
				int RL = MissionEditorPlugin.Options.Drawing.Color2.R;
				int GL = MissionEditorPlugin.Options.Drawing.Color2.G;
				int BL = MissionEditorPlugin.Options.Drawing.Color2.B;
				int AH2 = MissionEditorPlugin.Options.Drawing.Color3.A;
				int RH2 = MissionEditorPlugin.Options.Drawing.Color3.R;
				int GH2 = MissionEditorPlugin.Options.Drawing.Color3.G;
				int BH2 = MissionEditorPlugin.Options.Drawing.Color3.B;
				int AL2 = MissionEditorPlugin.Options.Drawing.Color4.A;
				int RL2 = MissionEditorPlugin.Options.Drawing.Color4.R;
				int GL2 = MissionEditorPlugin.Options.Drawing.Color4.G;
				int BL2 = MissionEditorPlugin.Options.Drawing.Color4.B;

				// Heights below minHeight blend Color1 to Color2, higher ones blend Color3 to
				// Color4, each by a param clamped to 0..1.
				int minHeight = 5120;
				float lowScale = 1f / minHeight;
				// Scales heights above minHeight so that the largest loaded height maps to 1.
				float highScale = 1f / (_textures._maxHeight - minHeight - 0xdac);

				for (int yPos = 0; yPos < texSize; yPos++)
				{
					for (int xPos = 0; xPos < texSize; xPos++)
					{
						// Example: an adjusted height of 2560 gives param 2560 / 5120 = 0.5 in the
						// lower range.
						int height = this._textures.m_HeightField[yPos * texSize + xPos] - 0xdac;
						float param;

						int AC, RC, GC, BC;
						int AE, RE, GE, BE;

						if (height < minHeight)
						{
							//ниже 0-го уровня
							//param это значение от 0 до 1
							param = height * lowScale;

							if (param > 1f) param = 1;
							else if (param < 0) param = 0;

							AC = AH;
							RC = RH;
							GC = GH;
							BC = BH;
							AE = AL;
							RE = RL;
							GE = GL;
							BE = BL;
						}
						else
						{
							//выше 0-го уровня
							param = (height - minHeight) * highScale;
							if (param > 1f) param = 1;
							else if (param < 0) param = 0;

							AC = AH2;
							RC = RH2;
							GC = GH2;
							BC = BH2;
							AE = AL2;
							RE = RL2;
							GE = GL2;
							BE = BL2;
						}

						//Интерполяция цвета (0-й уровень и первый)
						int p = (int)(param * 0x100 + 0.5f);
						int R0 = (RC * (0x100 - p) + p * RE) >> 8;
						int G0 = (GC * (0x100 - p) + p * GE) >> 8;
						int B0 = (BC * (0x100 - p) + p * BE) >> 8;
						int A0 = (AC * (0x100 - p) + p * AE) >> 8;

						// Packs the channels as ARGB into one 32-bit pixel.
						int argb = (A0 << 24) | (R0 << 16) | (G0 << 8) | B0;

						*dstHF = argb;
						dstHF++;
					}
				}
        }
			}
			finally
			{
				texHeightMap.UnlockRectangle( 0 );
			}

			// Counts the bits of texSize: 2048 gives 12, so level i is drawn at size 2^(11 - i),
			// from 2048 at level 0 to 256 at level 3.
			int iTmp = texSize;
			int texSizePow = 0;

			while (iTmp != 0)
			{
				texSizePow++;
				iTmp >>= 1;
			}

			int numIsolineLevels = texIsolines.LevelCount;
			for (int i = 0; i < numIsolineLevels; i++)
			{
				Microsoft.DirectX.GraphicsStream gs_IsolineMap = texIsolines.LockRectangle( i, LockFlags.Discard );
				try
				{
					// With IsolineStep 1.0 the step is 160 raw units, the same divisor Height
					// uses, so one line per 1.0 of Height's output.
					int step = (int)System.Math.Round(160 * MissionEditorPlugin.Options.Drawing.IsolineStep);

					RecalcIsoline(texSizePow - i - 1, gs_IsolineMap, step, i);
				}
				finally
				{
					texIsolines.UnlockRectangle( i );
				}
			}
		}

		/// <summary>
		/// Clears one level, then makes two passes: heights are rounded to multiples of step, and
		/// where the rounded value changes between neighbors the pixel gets the isoline color while
		/// its still-empty eight neighbors get the background color.
		/// </summary>
		private unsafe void RecalcIsoline(int sizePow, Microsoft.DirectX.GraphicsStream lockedIsolineMap, int step, int scalePow)
		{
			int w = 1 << sizePow;
			int h = w;

      int* dstIsolineMap = (int*)lockedIsolineMap.InternalData;

			System.Drawing.Color isocolor = MissionEditorPlugin.Options.Drawing.ColorIsoline;
			System.Drawing.Color isocolorBack = MissionEditorPlugin.Options.Drawing.ColorIsolineBck;

			int A1 = isocolor.ToArgb();
			int A2 = isocolorBack.ToArgb();

			int texSize = w * h;

			for (int xPos = 0; xPos < texSize; xPos++)
				dstIsolineMap[xPos] = 0;

			for (int zPos = 0; zPos < w; zPos++)
			{
				int oldHeight, height;

				oldHeight = this._textures.m_HeightField[zPos << scalePow] - 0xdac;
				// The remainder keeps the sign of the height, so rounding is toward zero: with
				// step 160, 350 becomes 320 and -350 becomes -320.
				oldHeight -= oldHeight % step;

				for (int xPos = 1; xPos < h; xPos++)
				{
					// Samples the full grid at a stride of 2^scalePow; for level 1 (sizePow 10,
					// scalePow 1) this is x*4096 + z*2, which is row 2x, column 2z of the
					// 2048-wide field.
					int newPos = ((xPos << (scalePow + sizePow)) + zPos) << scalePow;
					height = this._textures.m_HeightField[newPos] - 0xdac;

					height -= height % step;

					if (height != oldHeight)
					{
						// Pixel index within this level's w x w grid, row xPos and column zPos.
						int idx = (xPos << sizePow) + zPos;

						// A neighbor is painted with the background color only while still 0, so
						// it never overwrites an isoline pixel.
						dstIsolineMap[idx] = A1;
						if (zPos + 1 < w)
						{
							if (dstIsolineMap[idx + 1] == 0)
								dstIsolineMap[idx + 1] = A2;

							if (idx - w + 1 >= 0 && dstIsolineMap[idx - w + 1] == 0)
								dstIsolineMap[idx - w + 1] = A2;

							if (idx + w + 1 < texSize && dstIsolineMap[idx + w + 1] == 0)
								dstIsolineMap[idx + w + 1] = A2;
						}
						if (zPos - 1 >= 0)
						{
							if (dstIsolineMap[idx - 1] == 0)
								dstIsolineMap[idx - 1] = A2;

							if (idx - w - 1 >= 0 && dstIsolineMap[idx - w - 1] == 0)
								dstIsolineMap[idx - w - 1] = A2;

							if (idx + w - 1 < texSize && dstIsolineMap[idx + w - 1] == 0)
								dstIsolineMap[idx + w - 1] = A2;
						}

						if (idx - w >= 0 && dstIsolineMap[idx - w] == 0)
							dstIsolineMap[idx - w] = A2;

						if (idx + w < texSize && dstIsolineMap[idx + w] == 0)
							dstIsolineMap[idx + w] = A2;

						oldHeight = height;
					}
				}
			}

			// The second pass walks each row along zPos, catching changes that the first pass,
			// which walks down each column along xPos, does not see.
			for (int xPos = 0; xPos < h; xPos++)
			{
				int oldHeight, height;

				oldHeight = this._textures.m_HeightField[xPos << scalePow + sizePow + scalePow] - 0xdac;
				oldHeight -= oldHeight % step;

				for (int zPos = 1; zPos < w; zPos++)
				{
					int newPos = ((xPos << (scalePow + sizePow)) + zPos) << scalePow;
					height = this._textures.m_HeightField[newPos] - 0xdac;

					height -= height % step;

					if (height != oldHeight)
					{
						int idx = (xPos << sizePow) + zPos;

						dstIsolineMap[idx] = A1;
						if (zPos + 1 < w)
						{
							if (dstIsolineMap[idx + 1] == 0)
								dstIsolineMap[idx + 1] = A2;

							if (idx - w + 1 >= 0 && dstIsolineMap[idx - w + 1] == 0)
								dstIsolineMap[idx - w + 1] = A2;

							if (idx + w + 1 < texSize && dstIsolineMap[idx + w + 1] == 0)
								dstIsolineMap[idx + w + 1] = A2;
						}
						if (zPos - 1 >= 0)
						{
							if (dstIsolineMap[idx - 1] == 0)
								dstIsolineMap[idx - 1] = A2;

							if (idx - w - 1 >= 0 && dstIsolineMap[idx - w - 1] == 0)
								dstIsolineMap[idx - w - 1] = A2;

							if (idx + w - 1 < texSize && dstIsolineMap[idx + w - 1] == 0)
								dstIsolineMap[idx + w - 1] = A2;
						}

						if (idx - w >= 0 && dstIsolineMap[idx - w] == 0)
							dstIsolineMap[idx - w] = A2;

						if (idx + w < texSize && dstIsolineMap[idx + w] == 0)
							dstIsolineMap[idx + w] = A2;

						oldHeight = height;
					}
				}
			}
		}

		/// <summary>
		/// Reads width x height little-endian shorts through a buffer sized to the whole map and
		/// keeps the largest value; a shorter file makes ReadInt16 throw EndOfStreamException.
		/// </summary>
		private static short[] LoadHeightMap(string rawFile, int width, int height, out short maxHeight)
		{
      using (Stream sr = new SFSStream(rawFile))
      {
		  int size = width * height;
			short[] hm = new short[size];
			maxHeight = short.MinValue;

		  BinaryReader brd = new BinaryReader(new BufferedStream(sr, size * 2));
			for (int pos = 0; pos < size; pos++)
			{
			  hm[pos] = brd.ReadInt16();
				if (hm[pos] > maxHeight)
					maxHeight = hm[pos];
			}
			return hm;
      }
		}

		/// <summary>
		/// Reloads the map image from its source file at tgaSize x tgaSize and saves it as TGA; the
		/// loaded map texture is needed only for its device.
		/// </summary>
		public void SaveTexMap(string fileName, int tgaSize)
		{
			if (null == _textures.m_texMap)
				throw new InvalidOperationException("_textures.m_texMap is null");

			Texture tempTex;
      using ( Stream sr = SFSImageReader.Load( _textures.m_texMap_FileName ) )
      {
				sr.Seek(0, SeekOrigin.Begin);
				tempTex = TextureLoader.FromStream(_textures.m_texMap.Device, sr, tgaSize, tgaSize,
					1, Usage.None, Format.Unknown, Pool.SystemMemory, Filter.Linear, Filter.None, 0);
			}

			using (tempTex)
			{
				TextureLoader.Save(fileName, ImageFileFormat.Tga, tempTex);
			}
		}

		/// <summary>
		/// Загружает Roads.xml миссии
		/// </summary>
		/// <returns></returns>
		private RoadsList LoadRoads()
		{			
			// Without a map no roads are loaded; a Roads.xml that fails to load is logged and
			// replaced by an empty list.
			if (Map.Value == null)
				return null;
			
			string missionBase = Path.Combine(ACDataRequests.MapsFullPath, Map.Value);
			
			string roadsFile = Path.Combine(missionBase, "Roads.xml");
			try
			{
				RoadsList roads = MissionEditor.Objects.Roads.RoadsList.Load(this, roadsFile);
				return roads;
			}
			catch (Exception ex)
			{
				Log.WriteLog(ex);
			}

			return new RoadsList(this);
		}
		
		[Browsable(false)]
		public RoadsList Roads
		{
			get
			{
				// Loaded on first access, and views are refreshed with the new list.
				if (_roads==null)
				{
					_roads = LoadRoads();
					DocumentManager.Instance.UpdateViews(_roads, UpdateViewArgs.UpdateAll);
				}
				return _roads;
			}
		}

		#region IEnumerable Mission.

		[Browsable(false)]
		public IEnumerable<MissionUnit> AllUnitsEnumerator
		{
			get
			{
				// Combines each army's own unit enumerator, so every enumeration reflects the
				// armies as they are at that moment.
				MultyEnumerable<MissionUnit> units = new MultyEnumerable<MissionUnit>(256);
				foreach (MissionArmy army in Armies)
				{
					units.AddEnumerable(army.AllUnitsEnumerator);
				}
				return units;
			}
		}

		[Browsable(false)]
		public IEnumerable AllRectsEnumerator
		{
			get { return _rects; }
		}

		[Browsable(false)]
		public ICollection<MissionUnit> AllUnits
		{
			// Copies all units into a new list on every access; GetStatistic reads it twice and
			// gets two separate copies.
			get { return new List<MissionUnit>(AllUnitsEnumerator); }
		}

		#endregion
		
		/// <summary>
		/// Метод загружает выбранную миссию по её абсолютному пути.
		/// </summary>
		/// <param name="fileName">Полный путь к миссии</param>
		/// <returns>Миссию</returns>
		public static Mission OpenMission(string fileName)
		{
			// Missing or unloadable files raise exceptions; after the XML, the triggers, ambient
			// sounds and shared effects are loaded from the same folder, then the map info and
			// trees.
			if (!File.Exists(fileName))
				throw new FileNotFoundException("File not found", fileName);

			Mission mis = new Mission();
			if (!mis.LoadFromFile(fileName))
				throw new FileLoadException("File loading failed", fileName);

			mis.LoadTriggers(Path.Combine(Path.GetDirectoryName(fileName), "trigger.ini"));
			mis._sounds.LoadFromFile(Path.Combine(Path.GetDirectoryName(fileName), "ambient.xml"));

			string effectsFile = Path.Combine(Path.GetDirectoryName(fileName), "effects.xml");
			MissionEffects.getInstance().LoadFromFile(effectsFile);

			mis.LoadMapInfo(mis.Map.Value);
			mis.ReloadTrees();
			return mis;
		}

		public void LoadTriggers(string filePath)
		{
			// Creates the trigger document on first use, then opens the given file into it.
			if (_triggerDoc == null)
				_triggerDoc = new TriggerDoc(this);

			_triggerDoc.Open(filePath);
		}

		public void ReloadTrees()
		{
			// Clears the trees and loads them from the map folder; a missing tree file leaves the
			// list empty without an error.
			_trees.Clear();

			if (_treesTypeMapFileName != null)
			{
				string base_folder = Path.Combine(ACDataRequests.MapsFullPath, Map.Value);
				string trees_map = Path.Combine(base_folder, _treesTypeMapFileName);

				try
				{
					_trees.LoadTrees(trees_map);
				}
				catch (FileNotFoundException)
				{
					//Nothing to worry
				}

			}
		}

    public MissionArmy NewArmy()
    {
			// Takes the first free army index and the multiplayer flag true, but does not add the
			// army to the list.
			MissionArmy army = new MissionArmy(this, _armies.GetFirstFreeArmyIndex(), true);

      return army;
    }

		#region мультиплеер

		/// <summary>
		/// Для мультиплеерной игры возвращается объект типа MissionArmy
		/// См. SelectedArmyID
		/// </summary>
		public MissionArmy getMPSelectedArmy()
		{
			// Returns an army only in multiplayer and only for an ID between 0 and Armies.Count -
			// 1; otherwise null.
			if (MPType != eMPType.none && SelectedArmyID >= 0 && SelectedArmyID < Armies.Count)
				return Armies.GetArmy(SelectedArmyID);
			return null;
		}

		#endregion
	}
}
