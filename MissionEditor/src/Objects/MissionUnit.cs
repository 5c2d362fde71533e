/*
 * Models one unit placed in an editable mission: its country, classification and type, its
 * position and facing, its crew and passenger groups, and an optional towed unit. Country,
 * Classification and Unit are StringVariant drop-downs whose lists come from handlers here that
 * query unit data and the owning army. Changing Country or Classification clears Unit, and a Unit
 * change reloads the ACUnitData and resets every field that depends on it. The unit is stored as
 * XML through LoadFromXml and SaveToXml, and binary serialization and the clipboard also go
 * through XmlObjectSerializer. Clone rebinds each owned sub-object and change handler to the copy
 * so edits on one unit do not reach the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.ComponentModel; 
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization; 
using Editor;
using Editor.Utils;
using Editor.JavaClasses;
using Editor.ComponentModel;
using Editor.ComponentModel.Property;
using Editor.Xml;
using Editor.GameObjects;
using MissionEditor.EditorLogic;

namespace MissionEditor.Objects
{
	[Serializable, TypeConverter(typeof(MissionUnitConverter))]
	public class MissionUnit :
		Editor.Utils.IPropertyChangeListener,
		System.ICloneable,
		Editor.IXmlObject,
		Editor.IPropertyGridView,
		Editor.IContextMenu,
		Editor.IDocumentData,
		Editor.IGetTreeNode,
		MissionEditor.EditorLogic.IRotatebleAndSelectable,
		Editor.ITreeNodeCheck,
		Editor.ITreeNodeTitle,
		ISerializable,
		IDataSource,
		IRemove,
		Editor.CommonInterfaces.IVerifiable,
		System.IDisposable
	{
		#region Consts

		/// <summary>
		/// Marker name for an unset backpack set. SaveToXml writes a backpack set only when its
		/// name differs from this value, and GetVariants_Job offers it as the first job choice.
		/// </summary>
		public const string BP_SET_EMPTY = "_empty_";
		/// <summary>
		/// Used as the width and height of a human's world rectangle, and as the diagonal step
		/// between crewmen that AddCrewFromCrewSet places itself.
		/// </summary>
		public const int HUMAN_RADIUS = 2;

		#endregion

		#region Private fields

		/// <summary>
		/// Defaults to 1.0, and LoadFromXml falls back to the same value when the element is
		/// missing.
		/// </summary>
		private float _healthMultiplier = 1.0f;
		private string _name = null;
		private int _unitID = 0;
		private Editor.ComponentModel.Property.StringVariant _country = null;
		private Editor.ComponentModel.Property.StringVariant _classification = null;
		private Editor.ComponentModel.Property.StringVariant _job = null;
		private Editor.ComponentModel.Property.StringVariant _unit = null;
		private bool _blocked = false;
		private bool _blockedCrew = false;
		private PersonInfo _person;
		private UnitSkills _skills;
		private BPSetForUnit _bpSet = null;
		private BPSetForUnit _bpSet2 = null;
		/// <summary>
		/// Derived view over BpSet that BackpackSet rebuilds on demand; it is excluded from
		/// serialization and discarded whenever the backpack sets are cleared or cloned.
		/// </summary>
		[NonSerialized]
		private BpSetView _bpSetView = null;
		private MissionPointBase _point = null;
		private float _azimuth = 0;     // direction (azimuth) of the unit always be in [0..360]
		private Editor.ComponentModel.Property.StringVariant _crew = null;
		private Editor.ComponentModel.Property.StringVariant _passengers = null;
		private Editor.ComponentModel.Property.StringVariant _crewSetName = null;
		private Editor.ComponentModel.Property.StringVariant _crewSetLevel = null;
		private Editor.ComponentModel.Property.StringVariant _unitToAttach = null;
		/// <summary>
		/// Id of the towed unit within the owner army. A value of -1, or any value not greater than
		/// zero, means no towed unit, because GetUnitToAttach resolves only positive ids.
		/// </summary>
		private int _unitToAttachId = -1;
		private Editor.ComponentModel.Property.StringVariant _vehicleSkin = null;
		private Editor.ComponentModel.Property.StringVariant _humanSkin = null;
		private DivisionNumber _divisNumber;
		private ACUnitData _data = null;
		private MissionGroup _ownerGroup = null;
		private Mission _mission = null;
		private bool _visible = true;
		/// <summary>
		/// The texture is a shared resource: Dispose and OnCountryTypeOrUnitChanged hand it back
		/// through PutTexture, and Clone raises its lock count because the copy keeps the same
		/// reference.
		/// </summary>
		[NonSerialized]
		public Microsoft.DirectX.Direct3D.Texture m_texture = null;
		public string m_textureName = null;
		private MissionGroup _crewGroup = null;
		private MissionGroup _passengerGroup = null;
		/// <summary>
		/// Cached towed unit that GetUnitToAttach refreshes from _unitToAttachId. SaveToXml reads
		/// this field directly, so it reflects the last resolve.
		/// </summary>
		private MissionUnit unitToAttach = null;
		/// <summary>
		/// Back-reference set on a towed unit to point at the unit towing it. SetUnitToAttach,
		/// UnLink and the UnitToAttach setter keep both sides of the link in step.
		/// </summary>
		private MissionUnit _tractor = null;
		[NonSerialized]
		private UnitAzimuthDragger m_azimuthDragger = null;

		#endregion Private fields

		#region Events

		/// <summary>
		/// Raised by the UnitID setter only when the ID actually changes.
		/// </summary>
		private EventHandler _idChanged;
		public virtual event EventHandler OnIDChange
		{
			add { _idChanged += value; }
			remove { _idChanged -= value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Only the job, human-skin, crew-set-name and attach variants are built here. Country,
		/// Classification, Unit, Crew, Passengers, CrewSetLevel and VehicleSkin are built lazily by
		/// their getters, which lets Clone null them out and have them rebuilt with handlers bound
		/// to the copy.
		/// </summary>
		public MissionUnit(Mission mission)
		{
			_mission = mission;
			_bpSet = new BPSetForUnit(this);
			_bpSet2 = new BPSetForUnit(this);
			_person = new PersonInfo(this);
			_skills = new UnitSkills(this);

			_job = new StringVariant(null, new GetVariantsHandler(GetVariants_Job));
			_job.ValueAfterChange += ValueAfterChange_SetModified;

			_humanSkin = new StringVariant(null, new GetVariantsHandler(GetVariants_HumanSkin));
			_humanSkin.ValueAfterChange += ValueAfterChange_SetModified;

			_crewSetName = new StringVariant(null, new GetVariantsHandler(GetVariants_CrewSetName));
			// The crew set name change handler rebuilds the crew, so the variant is wired to
			// ValueAfterChange_CrewSetName instead of the plain modified flag.
			_crewSetName.SetPolicy(new StringVariantPolicy(true, false));
			_crewSetName.ValueAfterChange += ValueAfterChange_CrewSetName;

			_divisNumber = new DivisionNumber(this);

			_point = new MissionPointBase(mission);

			_unitToAttach = new StringVariant(null, new GetVariantsHandler(GetVariants_UnitToAttach));
		}

		/// <summary>
		/// Fills the three identity variants from the unit data. Country and Classification names
		/// are converted from the data's enum values by their parsers, and the unit's name starts
		/// out as the data folder name.
		/// </summary>
		public MissionUnit(Mission mission, ACUnitData data) : this(mission)
		{
			_data = data;
			_name = _data.DirName;
			Country.SetValue(CountryParser.GetName(_data.country), false);
			Classification.SetValue(ClassificationTypesParser.GetName(_data.unitClassification), false);
			Unit.SetValue(_data.DirName, false);
		}

		public MissionUnit()
			: this(null)
		{
		}

		/// <summary>
		/// Binary deserialization first runs the normal parameterless setup, so every variant and
		/// sub-object exists, and then lets XmlObjectSerializer fill the fields from the serialized
		/// XML.
		/// </summary>
		protected MissionUnit(SerializationInfo info, StreamingContext context)
			: this(null)
		{
			XmlObjectSerializer xos = new XmlObjectSerializer(this);
			xos.Deserialize(info, context);
		}

		/// <summary>
		/// Returns the texture to the shared resource pool exactly once; nulling the field makes a
		/// second Dispose a no-op.
		/// </summary>
		public void Dispose()
		{
			if (null != m_texture)
			{
				Utils.Resources.Instance.PutTexture(m_texture);
				m_texture = null;
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			XmlObjectSerializer xos = new XmlObjectSerializer(this);
			xos.GetObjectData(info, context);
		}

		/// <summary>
		/// Starts from a field-by-field copy, then replaces every reference that must not be shared
		/// with the source. The lazily built variants are nulled, so their getters rebuild them
		/// with handlers bound to the copy before the old values are re-applied. The copy gets a
		/// fresh ID from the target mission. Tow links, crew and passengers, and owner group are
		/// cleared, so the copy is a standalone unit until it is placed in a group.
		/// </summary>
		public MissionUnit Clone(Mission mission)
		{
			MissionUnit newUnit = (MissionUnit) MemberwiseClone();

			if (null != newUnit.m_texture)
			{
				// The copy shares the source's texture reference, so the lock count is raised to
				// balance the extra PutTexture that the copy's Dispose will make.
				Utils.Resources.Instance.IncLockCount(newUnit.m_texture);
			}

			newUnit._country = null;
			newUnit.Country.SetValue(Country.Value, false);
			newUnit._unit = null;
			newUnit.Unit.SetValue(Unit.Value, false);
			newUnit._classification = null;
			newUnit.Classification.SetValue(Classification.Value, false);
			newUnit._crew = null;
			// The Crew getter overwrites this value with CrewGroup's name when a crew exists, but
			// CrewGroup is set to null further down, so the copied text is what the copy shows.
			newUnit.Crew.SetValue(Crew.Value, false);

			newUnit._mission = mission;
			// The ID is taken after _mission is switched, so it comes from the target mission's
			// counter; the UnitID setter then raises OnIDChange for the copy.
			newUnit.UnitID = mission.GetNewUnitID();

			newUnit.BpSet = BpSet.Clone(newUnit);
			newUnit.BpSet2 = BpSet2.Clone(newUnit);
			newUnit._bpSetView = null;

			newUnit._tractor = null;
			newUnit._unitToAttachId = -1;
			newUnit.unitToAttach = null;

			newUnit._passengers = null;
			newUnit._passengerGroup = null;
			newUnit.CrewGroup = null;
			newUnit.OwnerGroup = null;
			newUnit.Point = this.Point.Clone(mission);
			newUnit._person = _person.Clone(newUnit);
			newUnit._skills = _skills.Clone(newUnit);
			newUnit.m_azimuthDragger = null;

			// The event subscriptions copied by MemberwiseClone would still call the source unit,
			// so these variants are rebuilt with handlers and listeners that belong to newUnit.
			newUnit._job = new StringVariant(_job.Value, new GetVariantsHandler(newUnit.GetVariants_Job));
			newUnit._job.ValueAfterChange += newUnit.ValueAfterChange_SetModified;

			newUnit._humanSkin = new StringVariant(_humanSkin.Value, new GetVariantsHandler(newUnit.GetVariants_HumanSkin));
			newUnit._humanSkin.ValueAfterChange += newUnit.ValueAfterChange_SetModified;

			newUnit._crewSetName = new StringVariant(_crewSetName.Value, new GetVariantsHandler(newUnit.GetVariants_CrewSetName));
			newUnit._crewSetName.SetPolicy(new StringVariantPolicy(true, false));
			newUnit._crewSetName.ValueAfterChange += newUnit.ValueAfterChange_CrewSetName;

			newUnit._crewSetLevel = null;
			newUnit.CrewSetLevel.SetValue(CrewSetLevel.Value, false);

			newUnit._vehicleSkin = null;
			newUnit.VehicleSkin.value = this.VehicleSkin.Value;

			newUnit._divisNumber = this._divisNumber.Clone(newUnit);

			newUnit._unitToAttach = new StringVariant(_unitToAttach.Value, new GetVariantsHandler(newUnit.GetVariants_UnitToAttach));

			return newUnit;
		}

        /// <summary>
        /// Clones into the unit's own mission, so the copy gets a new ID from the same mission as
        /// the source.
        /// </summary>
        object ICloneable.Clone()
		{
			MissionUnit newUnit = this.Clone( _mission );
			return newUnit;
        }

		/// <summary>
		/// Adds a copy of the crew group on top of Clone. The CrewGroup setter then points the
		/// copied group's CrewOwner at the new unit. Passengers are not copied.
		/// </summary>
		public MissionUnit DeepCopy(Mission mission)
		{
			MissionUnit newUnit = Clone(mission);
			{
				MissionGroup group = CrewGroup;
				if (group != null)
				{
					MissionGroup newGroup = group.DeepCopy(mission);
					newUnit.CrewGroup = newGroup;
				}
			}
			return newUnit;
		}

		#endregion Constructors

		#region Properties

		/// <summary>Owner mission object</summary>
		[Browsable(false)]
		public Mission Mission
		{
			get
			{
				return _mission;
			}
			// The location point is moved to the same mission, and the mission's maximum unit ID
			// is raised to cover this unit's ID so new IDs drawn from it do not collide.
			set
			{
				_mission = value;
				_point.Mission = value;
				if (_mission != null)
				{
					_mission.UpdateMaxUnitID(_unitID);
				}
			}
		}

		/// <summary>Unit name.</summary>
		[Category("01.Unit"), PropertyOrder(1)]
		public string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				if (this._name != value)
				{
					this._name = value;
					if (this._mission != null) this._mission.SetModified();
				}
			}
		}

		/// <summary>Unit ID.</summary>
		[ReadOnly(true), Category("01.Unit"), PropertyOrder(2)]
		public int UnitID
		{
			get
			{
				return this._unitID;
			}
			// Same-value assignments are ignored, so OnIDChange listeners and the mission's max-ID
			// update run only on a real change.
			set
			{
				if (value != _unitID)
				{
					this._unitID = value;
					if (this._mission != null) _mission.UpdateMaxUnitID(_unitID);
					if (_idChanged != null)
						_idChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>Unit health multiplier.</summary>
		[Category("01.Unit"), PropertyOrder(3)]
		public float HealthMultiplier
		{
            get { return _healthMultiplier; }
            set
			{
                if (value != _healthMultiplier)
				{
                    _healthMultiplier = value;
					if (_mission != null)
					{
						_mission.SetModified();
					}
				}
			}
		}

		[Category("01.Unit"), PropertyOrder(3)]
		public int Cost
		{
			// Read-only and taken from the unit data. It is 0 while no data is attached.
			get
			{
				if (null != _data)
				{
					return _data.Cost;
				}
				return 0;
			}
		}

		/// <summary>Unit's country (value from Country.cfg).</summary>
		[Category("01.Unit"), PropertyOrder(4)]
		public Editor.ComponentModel.Property.StringVariant Country
		{
			get
			{
				// Lazily created on first read. The variant is restricted by policy, and its
				// change handler clears the unit type, because the available types depend on the
				// country.
				if (_country == null)
				{
					_country = new Editor.ComponentModel.Property.StringVariant(null, new GetVariantsHandler(GetVariants_Country));
					_country.SetPolicy(new StringVariantPolicy(true, false));
					_country.ValueAfterChange += ValueAfterChange_Country;
				}
				return _country;
			}
			set { _country = value; }
		}

		/// <summary> Unit classification. Allowed Unit, Vehicle and Detachment only.</summary>
		/// <remarks>See Classification.cfg</remarks>
		[Category("01.Unit"), PropertyOrder(5)]
		public Editor.ComponentModel.Property.StringVariant Classification
		{
			get
			{
				// Lazily created. Its change handler clears the unit type and breaks any tow
				// links, because both depend on the classification.
				if (_classification == null)
				{
					_classification = new StringVariant(null, new GetVariantsHandler(GetVariants_Classification));
					_classification.SetPolicy(new StringVariantPolicy(true, false));
					_classification.ValueAfterChange += ValueAfterChange_Classification;
				}
				return _classification;
			}
			set { _classification = value; }

		}

		[PropertyOrder(10), Category("01.Unit")]
		public StringVariant Job
		{
			get { return _job; }
			set { _job = value; }
		}

		/// <summary>Unit ID (value from Country.cfg)</summary>
		[Category("01.Unit"), PropertyOrder(6)]
		public Editor.ComponentModel.Property.StringVariant Unit
		{
			get
			{
				// Lazily created. Its change handler reloads the unit data and resets everything
				// derived from it; see ValueAfterChange_Unit.
				if (_unit == null)
				{
					_unit = new StringVariant(null, new GetVariantsHandler(GetVariants_Unit));
					_unit.SetPolicy(new StringVariantPolicy(true, false));
					_unit.ValueAfterChange += ValueAfterChange_Unit;
				}
				return _unit;
			}
			set { _unit = value; }
		}

		[Category("02.Blocking"),
		Description("All units, that have property block set, cannot be moved in Staff window (in game)")]
		public bool Blocked
		{
			get
			{
				return _blocked;
			}
			set
			{
				if (_blocked != value)
				{
					_blocked = value;
					// Marks the mission modified only on a real change.
					_mission.SetModified();
				}
			}
		}

		[Category("02.Blocking"),
		Description("All crew members, that have property block set, cannot be moved in Staff window (in game)")]
		public bool BlockedCrew
		{
			get
			{
				return _blockedCrew;
			}
			set
			{
				if (_blockedCrew != value)
				{
					_blockedCrew = value;
					_mission.SetModified();
				}
			}
		}

		[PropertyOrder(12)]
		[Category("02.Human")]
		public PersonInfo Person
		{
			get { return _person; }
			set { _person = value; }
		}

		[PropertyOrder(13)]
		[Category("02.Human")]
		public UnitSkills Skills
		{
			get { return _skills; }
			set { _skills = value; }
		}

		[Category("Unit"), Browsable(false)]
		public BPSetForUnit BpSet
		{
			get { return _bpSet; }
			set { _bpSet = value; }
		}

		[Category("Unit"), Browsable(false)]
		public BPSetForUnit BpSet2
		{
			get { return _bpSet2; }
			set { _bpSet2 = value; }
		}

		[Category("03.Backpack")]
		public BpSetView BackpackSet
		{
			get
			{
				if (_bpSetView == null)
					_bpSetView = new BpSetView(BpSet);
				return _bpSetView;
			}
		}

		[Category("04.Location"), PropertyOrder(20)]
		public MissionPointBase Point
		{
			get { return _point; }
			set { _point = value; }
		}

		[Category("04.Location"), PropertyOrder(21)]
		public float Azimuth
		{
			get { return _azimuth; }
			set
			{
				// Wraps the angle by whole turns: -30 becomes 330 and 400 becomes 40. Because the
				// upper loop runs only while the value exceeds 360, 360 itself is kept and 720
				// ends as 360.
				_azimuth = value;
				while (_azimuth < 0)
					_azimuth += 360;
				while (_azimuth > 360)
					_azimuth -= 360;
				if (_mission != null) _mission.SetModified();
			}
		}

		[Category("05.Crew")]
		public StringVariant Crew
		{
			get
			{
				// The displayed value is re-synced from CrewGroup on every read. When there is no
				// crew group, whatever value was last set is left in place.
				if (_crew == null) _crew = new StringVariant(null, new GetVariantsHandler(GetVariants_Crew));
				if (CrewGroup != null)
					_crew.SetValue(CrewGroup.Name, false);
				return _crew;
			}
		}

		[Category("05.Crew")]
		public StringVariant Passengers
		{
			get
			{
				if (_passengers == null)
				{
					_passengers = new StringVariant(null, new GetVariantsHandler(GetVariants_Passengers));
					_passengers.SetPolicy(new StringVariantPolicy(true, false));
					_passengers.ValueAfterChange += new ValueChangedDelegate(ValueAftterChange_Passengers);
				}
				// Like Crew, this refreshes the displayed name from the linked passenger group on
				// each read.
				if (PassengerGroup != null)
					_passengers.SetValue(PassengerGroup.Name, false);
				return _passengers;
			}
			set { _passengers = value; }
		}

		/// <summary>
		/// Resolves the chosen name to a group in the mission through the owner's army, then goes
		/// through the PassengerGroup setter so the army and Autobus bookkeeping happens there; a
		/// name with no group unlinks the passengers.
		/// </summary>
		private void ValueAftterChange_Passengers(StringVariant sender, string newValue)
		{
			MissionGroup gr = OwnerGroup.Army.Mission.GetGroup(newValue);
			PassengerGroup = gr;
			if (_mission != null) _mission.SetModified();
			DocumentManager.Instance.UpdateViews(GetDocument());
		}

		[PropertyOrder((float) 4.8), Category("05.Crew")]
		public StringVariant CrewSetName
		{
			get
			{
				return _crewSetName;
			}
			set { _crewSetName = value; }
		}

		[PropertyOrder((float) 4.9), Category("05.Crew")]
		public StringVariant CrewSetLevel
		{
			get
			{
				if (_crewSetLevel == null)
				{
					_crewSetLevel = new StringVariant(null, new GetVariantsHandler(GetVariants_CrewSetLevel));
					_crewSetLevel.SetPolicy(new StringVariantPolicy(true, false));
					_crewSetLevel.ValueAfterChange += new ValueChangedDelegate(ValueAfterChange_CrewSetLevel);
				}
				return _crewSetLevel;
			}
			set { _crewSetLevel = value; }
		}

		[Category("06.Attach")]
		public StringVariant UnitToAttach
		{
			// Rebuilds the display string from the currently resolved towed unit, so the grid
			// always shows the live link rather than a stale selection.
			get
			{
				_unitToAttach.SetValue(GetUnitAttachString(GetUnitToAttach()), false);
				return _unitToAttach;
			}
			// Accepts the "[group][name](id:N)" text made by GetUnitAttachString and recovers N.
			// For "[G1][Gun](id:12)", the text after "(id:" is "12)", dropping the last character
			// gives "12", and the id becomes 12. Any parse failure is logged and leaves the id at
			// -1. The old towed unit is released, the new one is claimed and loses its crew, and
			// the owner group's sleep states are updated before the views are refreshed.
			set
			{
				_unitToAttach = value;
				_unitToAttachId = -1;
				try
				{
					if (null!=_unitToAttach && _unitToAttach.Value.Length > 4)
					{
						string sId = _unitToAttach.Value.Substring(_unitToAttach.Value.IndexOf("(id:") + 4);
						sId = sId.Substring(0, sId.Length - 1);
						_unitToAttachId = Int32.Parse(sId);
					}
				}
				catch (Exception ex)
				{
					Log.WriteLog(ex);
				}
                if (unitToAttach != null)
					unitToAttach.Tractor = null;
				unitToAttach = GetUnitToAttach();
				if (unitToAttach != null)
				{
					unitToAttach.Tractor = this;
					unitToAttach.CrewGroup = null;
					// Within the player army, choosing a unit to tow also puts this unit's owner
					// group to sleep.
					if( this.OwnerGroup!=null && this.OwnerGroup.Army.IsPlayerArmy() )
						this.OwnerGroup.SetSleep(true);
				}
				if( OwnerGroup != null )
					OwnerGroup._UpdateAttachedGroupsSleep();
				DocumentManager.Instance.UpdateViews(this, UpdateViewArgs.UpdateAll);
			}
		}

		[Category("07.Skin")]
		public StringVariant VehicleSkin
		{
			get
			{
				if (_vehicleSkin == null)
				{
					_vehicleSkin = new StringVariant(null, new GetVariantsHandler(GetVariants_VehicleSkin));
					_vehicleSkin.SetPolicy(new StringVariantPolicy(true, false));
					_vehicleSkin.ValueAfterChange += ValueAfterChange_SetModified;
				}
				return _vehicleSkin;
			}
			set { _vehicleSkin = value; }
		}

		[PropertyOrder(11), MergableProperty(true), Category("07.Skin")]
		public StringVariant HumanSkin
		{
			get { return _humanSkin; }
			set { _humanSkin = value; }
		}

		[Category("07.Skin"), PropertyOrder(12)]
		public DivisionNumber DivisionNumber
		{
			get { return _divisNumber; }
			set { _divisNumber = value; }
		}

		[Category("08.Other")]
		public string FullName
		{
			// Builds "Classification/Country/DirName" from whichever parts are set. With no
			// classification, the result begins with "/". UpdateFromFullName later splits the same
			// form back into unit data.
			get
			{
				string fullName = "";
				if (Classification.IsNotEmpty)
				{
					fullName = Classification.Value;
				}
				if (Country.IsNotEmpty)
				{
					fullName = fullName + "/" + Country;
				}
				string unitClassDirName = _data==null?null:_data.DirName;
				if (unitClassDirName != null && unitClassDirName != String.Empty)
				{
					fullName = fullName + "/" + unitClassDirName;
				}
				return fullName;
			}
		}

		/// <summary>
		/// Gets formation where this will be positioned
		/// </summary>
		[Category("Formation")]
		public Formation Formation
		{
			get
			{
				// A unit reports a formation only while it belongs to the current selection's
				// formation; otherwise this is null.
				if (Selection.Instance.Formation.Contains(this))
				{
					return Selection.Instance.Formation;
				}
				return null;
			}
		}

		[Browsable(false)]
		public ACUnitData Data
		{
			get { return _data; }
			set { _data = value; }
		}

		[Browsable(false)]
		public MissionGroup OwnerGroup
		{
			get { return _ownerGroup; }
			set { _ownerGroup = value; }
		}

		/// <summary>
		/// Reference to human group when this unit is a vehicle.
		/// </summary>
		[Browsable(false)]
		public MissionGroup CrewGroup
		{
			get { return _crewGroup; }
			// Assigning a group also makes this unit the group's CrewOwner. Clearing to null
			// leaves the old group's CrewOwner untouched.
			set
			{
				_crewGroup = value;
				if (_crewGroup != null) _crewGroup.CrewOwner = this;
			}
		}

		/// <summary>
		/// Reference to detachment group when this unit is a vehicle.
		/// </summary>
		[Browsable(false)]
		public MissionGroup PassengerGroup
		{
			get { return _passengerGroup; }
			set
			{
				// Order matters here. The displayed name is updated first. The change is refused
				// with a warning when the old passengers have more than one unit and are awake
				// while the owner is a sleeping player-army group. Otherwise the old group goes
				// back into the owner's army, the link is cleared, and the new group is attached
				// with this unit as its Autobus and taken out of any army it was in.
				MissionGroup newGroup = value;
				if (_passengerGroup == newGroup) return;
				Passengers.SetValue((newGroup==null) ? (null) : (newGroup.Name), false);
				if (_passengerGroup != null && _passengerGroup.Units.Count > 1 && !_passengerGroup.Sleep &&
					OwnerGroup != null && OwnerGroup.Sleep && OwnerGroup.Army.IsPlayerArmy())
				{
					MessageBox.Show("You cannot replace passenger group because old passengers has more than one detachment!",
						"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				if (_passengerGroup != null && OwnerGroup != null)
				{
					OwnerGroup.Army.AddGroup(_passengerGroup);
				}
				UnlinkPassengers();
				_passengerGroup = value;
				if (newGroup != null)
				{
					newGroup.Autobus = this;
					if (newGroup.IsInArmy())
					{
						newGroup.Army.RemoveGroup(newGroup);
					}
				}
			}
		}

		/// <summary>
		/// Links a group without touching any army membership; LoadFromXml uses this for passengers
		/// read from XML.
		/// </summary>
		private void SetPassengers(MissionGroup group)
		{
			if (group != null)
			{
				_passengerGroup = group;
				_passengerGroup.Autobus = this;
			}
			else
				UnlinkPassengers();
		}

		private void UnlinkPassengers()
		{
			if (_passengerGroup != null)
			{
				_passengerGroup.Autobus = null;
				_passengerGroup = null;
			}
		}

		/// <summary>
		/// Reference to a tractor if this unit is attached by some tractor.
		/// </summary>
		[Browsable(false)]
		public MissionUnit Tractor
		{
			get { return _tractor; }
			set { _tractor = value; }
		}

		#endregion Properties

		#region Public methods

		public MissionUnit GetUnitToAttach()
		{
			// Re-resolves the towed unit from its id each call, so a unit that has left the army
			// resolves to null. A positive id needs OwnerGroup to be set.
			if (_unitToAttachId > 0 && this.OwnerGroup.Army != null)
			{
				unitToAttach = this.OwnerGroup.Army.GetUnit(_unitToAttachId);
			}
			else
			{
				unitToAttach = null;
			}
			return unitToAttach;
		}

		[Browsable(false)]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public object GetPropertyGridView()
		{
			return this;
		}

		public bool CanHavePassengers()
		{
			// False when there is no unit data or the data has no simple abilities part.
			if (null == Data) return false;
			ACSimpleAbilities sa = Data.getPartList().getACSimpleAbilities();
			if (null == sa) return false;
			return sa.canHavePassengers;
		}

		public bool CanSetPassengers()
		{
			// Passengers cannot be changed for an awake group in the player army or for a reserve
			// group.
			bool allowed = true;
			if (OwnerGroup != null && OwnerGroup.Army.IsPlayerArmy() && !OwnerGroup.Sleep)
				allowed = false;
			if (OwnerGroup != null && OwnerGroup.isReserveGroup())
				allowed = false;
			return allowed;
		}

		public bool IsTractor()
		{
			if (null == Data) return false;
			ACSimpleAbilities sa = Data.getPartList().getACSimpleAbilities();
			if (null == sa) return false;
			return sa.isTractor;
		}

		public bool HasCrew()
		{
			return (null != _crewGroup);
		}

		public bool IsContainer()
		{
			return Classification.IsNotEmpty && Classification.EqualsEgnoreCase(ClassificationTypesParser.GetName(ClassificationTypes.container));
		}

		public bool IsHuman()
		{
			return Classification.IsNotEmpty && Classification.EqualsEgnoreCase(ClassificationTypesParser.GetName(ClassificationTypes.human));
		}

		public bool IsVehicle()
		{
			// Any non-empty classification other than human, detachment or container counts as a
			// vehicle.
			return Classification.IsNotEmpty && !IsHuman() && !IsDetachment() && !IsContainer();
		}

		public bool IsDetachment()
		{
			return Classification.IsNotEmpty && Classification.EqualsEgnoreCase(ClassificationTypesParser.GetName(ClassificationTypes.detachment));
		}

		/// <summary>
		/// Check all mandatory unit's properties. For vehicle: Country, Classification, Type.
		/// </summary>
		/// <returns>False if some property is empty.</returns>
		public bool IsDefined()
		{
			// All three identity variants must be non-empty. ValueAfterChange_Unit uses this to
			// choose between naming the unit after its type and a generated "Unit<ID>" name.
			bool defined = Country.IsNotEmpty && Classification.IsNotEmpty && Unit.IsNotEmpty;
			return defined;
		}

		/// <summary>
		/// Get group from this unit.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <returns>Reference to group with specified name or null.</returns>
		public MissionGroup GetGroup(string groupName)
		{
			// Searches this unit's own crew group, then its passenger group, then recurses into
			// each passenger unit, returning the first group whose name matches. Crew members' own
			// groups are not searched.
			MissionGroup group = null;
			// crew group
			if (CrewGroup != null && CrewGroup.Name == groupName)
				group = CrewGroup;
			// passengers group
			if (group == null && PassengerGroup != null && PassengerGroup.Name == groupName)
				group = PassengerGroup;
			if (group == null)
			{
				// find in passengers
				if (PassengerGroup != null)
				{
					foreach (MissionUnit unit in PassengerGroup.Units)
					{
						group = unit.GetGroup(groupName);
						if (group != null)
							break;
					}
				}
			}
			return group;
		}

		public void UnLink()
		{
			// Going through the setter returns the passenger group to the owner army and clears
			// its Autobus.
			PassengerGroup = null;

			// Both directions of each tow link are cleared: the unit this one tows, and the unit
			// towing this one.
			_unitToAttachId = -1;
			if (unitToAttach != null)
			{
				unitToAttach._tractor = null;
			}
			unitToAttach = null;

			if (_tractor != null)
			{
				_tractor.unitToAttach = null;
				_tractor._unitToAttachId = -1;
				_tractor = null;
			}
		}

		/// <summary>
		/// Resolves the current towed unit first, so assigning the same unit again changes nothing.
		/// The old towed unit's back-reference is cleared, the new one is claimed with its UnitID
		/// stored, and the display value is cleared so the UnitToAttach getter rebuilds it.
		/// </summary>
		public void SetUnitToAttach( MissionUnit newUnitToAttach )
		{
			unitToAttach = GetUnitToAttach();
			if( newUnitToAttach == unitToAttach )
				return;

			if( unitToAttach != null )
				unitToAttach._tractor = null;
			
			if( newUnitToAttach != null )
			{
				_unitToAttachId = newUnitToAttach.UnitID;

				unitToAttach = newUnitToAttach;
				unitToAttach._tractor = this;
			}
			else
			{
				_unitToAttachId = -1;
				unitToAttach = null;
			}
			this._unitToAttach.Value = null;
		}

		/// <summary>
		/// Records the crew set name and level, builds a crew group from that set and installs a
		/// copy of it. Crewmen already present keep their positions; with no previous crew, the new
		/// group is arranged around the unit's position. When the set cannot be loaded, a warning
		/// is logged and the existing crew is kept.
		/// </summary>
		public void AddCrewFromCrewSet(string crewSetName, string level)
		{
			this._crewSetName.SetValue(crewSetName, false);
			this.CrewSetLevel.SetValue(level, false);
			MissionGroup crew = MissionGroup.CreateCrewSet(this, crewSetName, level);
			if (crew != null)
			{
				if (OwnerGroup != null)
				{
					// The owner army is given to the template group before it is copied into this
					// mission.
					crew.Army = OwnerGroup.Army;
				}
				MissionGroup oldCrewGroup = CrewGroup;
				MissionGroup newGroup = crew.DeepCopy(_mission);
				
				if (oldCrewGroup != null)
				{
					// Crewmen are matched by index: with 3 old and 5 new, new units 0 to 2 take
					// the old positions.
					int countForPositioning = Math.Min(oldCrewGroup.Units.Count, newGroup.Units.Count);
					for (int i = 0; i < countForPositioning; i++)
					{
						newGroup.Units[i].Point.Value = oldCrewGroup.Units[i].Point.Value;
					}

					// Positionate crewmen, which offset is zero. Sometimes next day a new crew comes
					// and offset is zero, but they should not just overlap the old crew.
					if (oldCrewGroup.Units.Count > 0 && oldCrewGroup.Units.Count < newGroup.Units.Count)
					{
						Editor.Utils.PointF newPos = this.Point.Clone(_mission);
						// Each step moves diagonally by HUMAN_RADIUS from the unit's own point.
						// With the unit at (10,10), 2 old crewmen and 4 new ones, i runs from 1 to
						// 3 and places units at (12,12), (14,14) and (16,16).
						for (int i = oldCrewGroup.Units.Count - 1; i < newGroup.Units.Count; i++)
						{
							MissionUnit newUnit = newGroup.Units[i];
							// Units stepped here stay in newGroup with their assigned offsets.
							newPos.Offset(MissionUnit.HUMAN_RADIUS, MissionUnit.HUMAN_RADIUS);
							newUnit.Point.Value = newPos.Value;
						}
					}
				}
				else
				{
					// Only reached when the unit had no crew group, so the whole new crew is laid
					// out around the unit.
					newGroup.ReArrangeUnits(this.Point.Value, 4f);
				}
				CrewGroup = newGroup;
			}
			else
			{
				Log.WriteLog("CrewSet was not loaded!", "Warning");
			}
            DocumentManager2.Instance.UpdateViews(this, eventTreeViewSelectMe);
		}

		#endregion Public methods

		#region Unit's properties variants

		/// <summary>
		/// Handler for Country property values enumeration.
		/// </summary>
		/// <returns>Collection of the available country names.</returns>
		private IList GetVariants_Country()
		{
			// Container countries are offered only when the unit is not in a reserve group.
			bool containerTypeEnabled = IsContainerTypeEnabled();
			IList countryNames = ACDataRequests.GetCountryNames(containerTypeEnabled);
			return countryNames;
		}

		/// <summary>
		/// Handler for Classification property values enumeration.
		/// </summary>
		/// <returns>Collection of the available classification names.</returns>
		private IList GetVariants_Classification()
		{
			ArrayList variants = new ArrayList();
			// A unit inside a passenger group may only be a detachment, and one inside a crew
			// group only a human. Other units get the high-level classifications, with container
			// allowed outside reserve groups.
			if (OwnerGroup != null && OwnerGroup.isPassengerGroup())
			{
				variants.Add("Detachment");
			}
			else if (OwnerGroup != null && OwnerGroup.isCrewGroup())
			{
				variants.Add("Human");
			}
			else
			{
				bool containerTypeEnabled = IsContainerTypeEnabled();
				variants.AddRange(ACDataRequests.GetVariantsHighLevelUnitsClassification(containerTypeEnabled));
			}
			return variants;
		}

		/// <summary>
		/// Handler for Unit property values enumeration.
		/// </summary>
		/// <returns>Collection of the available vehicles names.</returns>
		private IList GetVariants_Unit()
		{
			string classification = Classification.Value;
			string country = Country.Value;

			ArrayList variants = new ArrayList();
			// Scans every known unit XML id and keeps the folder names of those matching the
			// current classification and country, so this list is empty until both are chosen.
			foreach (string xmlId in Editor.Utils.FilesID.getInstance())
			{
				ACUnitData unitData = ACDataRequests.TryGetOrdinaryMissionXmlUnit(xmlId, classification, country);
				if (null != unitData) variants.Add(unitData.DirName);
			}
			return variants;
		}

		/// <summary>
		/// Handler for VehicleSkin property values enumeration.
		/// </summary>
		/// <returns>Collection of the available vehicle skins (it is null for non-vehicles).</returns>
		private IList GetVariants_VehicleSkin()
		{
			ArrayList variants = new ArrayList();
			// The leading null entry lets the user clear the vehicle skin.
			variants.Add(null);

			if (null != Data)
			{
				ACUnitPart[] skins = Data.getPartList().getACVehicleSkins();
				if (null != skins)
				{
					foreach (ACVehicleSkin skin in skins)
					{
						variants.Add(skin._name);
					}
				}
			}
			return variants;
		}

		private IList GetVariants_Crew()
		{
			ArrayList variants = new ArrayList();
			// "none" comes first, followed by the human groups the mission reports as free.
			variants.Add("none");
			if (this.OwnerGroup!=null && this.OwnerGroup.Army!=null)
				variants.AddRange(this.OwnerGroup.Army.Mission.GetFreeHumanGroups());
			return variants;
		}

		public IList GetVariants_Passengers()
		{
			ArrayList variants = new ArrayList();
			variants.Add("none");
			if (this.OwnerGroup!=null && this.OwnerGroup.Army!=null)
				variants.AddRange(this.OwnerGroup.Army.GetFreeDetachmentGroups());
			return variants;
		}

		private IList GetVariants_UnitToAttach()
		{
			ArrayList variants = new ArrayList();
			// Only units in an army get a list. The empty first entry clears the link. Units in
			// deployment or reserve groups cannot tow, and the only candidates are artillery
			// vehicles not towed by another unit; entries use the format the UnitToAttach setter
			// parses.
			if( this.OwnerGroup!=null && this.OwnerGroup.Army!=null )
			{
				variants.Add("");
				if( !this.OwnerGroup.isDeploymentGroup() && !this.OwnerGroup.isReserveGroup() )
				{
					// löpa igenom alla enheter i alla
					// grupper och kolla om de är artilleri
					foreach( MissionGroup group in this.OwnerGroup.Army.Groups )
					{
						foreach( MissionUnit unit in group )
						{
							if( unit.IsVehicle() && string.Compare( unit.Classification.Value, "Artillery", true ) == 0 )
								if( unit._tractor == null || unit._tractor == this )
									variants.Add(GetUnitAttachString(unit));
						}
					}
				}
			}
			return variants;
		}

		public IList GetVariants_Job()
		{
			ArrayList jobNames = new ArrayList();
			// Jobs are offered only to members of a group that belongs to a vehicle as its crew.
			// The choices are the empty marker plus each place's job in the crew set currently
			// chosen on that vehicle.
			if (this.OwnerGroup != null && OwnerGroup.CrewOwner != null)
			{
				MissionUnit crewOwner = this.OwnerGroup.CrewOwner;
				jobNames.Add(BP_SET_EMPTY);
				ACCrewSet crewSet = crewOwner.Data.getPartList().getACCrewSetByName(crewOwner._crewSetName.Value);
				if (crewSet != null)
				{
					foreach (ACCrewSetPlace place in crewSet.places)
					{
						jobNames.Add(place._job);
					}
				}
			}
			return jobNames;
		}

		private IList GetVariants_HumanSkin()
		{
			ArrayList skinNames = new ArrayList();
			skinNames.Add("");

			// Unlike the vehicle-skin list, this reads Data without a null check, so it needs unit
			// data to be attached.
			ACUnitPart[] skins = this.Data.getPartList().getACHumanSkins();
			if (skins != null)
			{
				foreach (ACHumanSkin skin in skins)
				{
					skinNames.Add(skin._name);
				}
			}
			return skinNames;
		}

		private IList GetVariants_CrewSetName()
		{
			ArrayList variants = new ArrayList();
			ACUnitPart[] crewSets = this.Data.getPartList().getACCrewSets();
			if (crewSets != null)
			{
				foreach (ACCrewSet crewSet in crewSets)
				{
					// Only crew sets whose country matches the unit data's country are offered;
					// FillCrewMenuItem applies the same filter.
					if (crewSet.Country == _data.country) variants.Add(crewSet._name);
				}
			}
			return variants;
		}

		private IList GetVariants_CrewSetLevel()
		{
			ArrayList variants = new ArrayList();
			// Every level except UNKNOWN, in the enum's declared order.
			Array levels = System.Enum.GetValues(typeof(LevelTypes));
			foreach (LevelTypes level in levels)
			{
				if (level != LevelTypes.UNKNOWN)
				{
					variants.Add(LevelTypesParser.GetName(level));
				}
			}
			return variants;
		}

		private string GetUnitAttachString(MissionUnit unit)
		{
			if (unit != null)
			{
				// Produces the "[group][name](id:N)" format whose trailing id the UnitToAttach
				// setter reads back.
				return String.Format("[{0}][{1}](id:{2})", unit.OwnerGroup.Name, unit.Name, unit.UnitID);
			}
			return null;
		}

		/// <summary>
		/// If this unit is in a group which has container set to true,
		/// we can't allow user to change classification and unit.
		/// This method returns allowing classification and unit change flag.
		/// </summary>
		private bool IsContainerTypeEnabled()
		{ 
			// Equivalent to "not in a reserve group": true when there is no owner group, or when
			// the owner is not a reserve group.
			return _ownerGroup == null ||
				 ((_ownerGroup != null) && (_ownerGroup.isReserveGroup() == false));
		}

		#endregion Unit's properties variants

		public override string ToString()
		{
			if (_name == null) return base.ToString();
			else return _name;
		}

		#region IPropertyChangeListener Members

		public bool NeedReloadAfterChange()
		{
			return true;
		}

		public void OnPropertyChanged(PropertyValueChangedEventArgs e)
		{
		}

		#endregion

		#region IVerifiable Members

		public void verify(StringBuilder result)
		{
		}

		#endregion

		#region IXmlObject Members

		/// <summary>
		/// Scalars come first. Person is loaded before UpdateFromFullName, so the default presets
		/// it may apply fill only what the XML left empty. Classification is known from the full
		/// name before IsVehicle decides whether to read the division number. The towed unit is
		/// stored only as an id and resolved later by GetUnitToAttach.
		/// </summary>
		public void LoadFromXml(System.Xml.XmlElement nodeUnit)
		{
			XmlNodeParser unitParser = new XmlNodeParser(nodeUnit);
			_name = unitParser.GetStringValue("Name", null);
			// Goes through the property so the mission's maximum ID is updated and OnIDChange
			// fires.
			UnitID = unitParser.GetIntValue("UnitID", 0);
			_healthMultiplier = unitParser.GetFloatValue("HealthMultiplier", 1.0f);
			// Assigned to the field directly, so the stored angle is not wrapped and the mission
			// is not marked modified. "Azimut" matches the element name SaveToXml writes.
			_azimuth = unitParser.GetFloatValue("Azimut", 0);
			Editor.Utils.StringParser.GetConvertedValueTo(Point, unitParser.GetStringValue("Point", "0 0"));

			string fullName = unitParser.GetStringValue("FullName", null);
			_blocked = (bool)unitParser.GetAttrValue("blocked", false);
			_blockedCrew = (bool)unitParser.GetAttrValue("blockedcrew", false);

			Job.SetValue(unitParser.GetStringValue("Job", null), false);
			HumanSkin.SetValue(unitParser.GetStringValue("HumanSkin", null), false);

			XmlElement nodePerson = Xml.GetXmlElement(nodeUnit, "Person");
			if (null != nodePerson)
			{
				Person.LoadFromXml(nodePerson);
			}

			UpdateFromFullName(fullName);

			XmlElement nodeSkills = Xml.GetXmlElement(nodeUnit, "Skills");
			if (null != nodeSkills)
			{
				Skills.LoadFromXml(nodeSkills);
			}

			VehicleSkin.SetValue(unitParser.GetStringValue("VehicleSkin", null), false);
			if (IsVehicle())
			{
				this.DivisionNumber.LoadFromXml(nodeUnit);
			}
			CrewSetName.SetValue(unitParser.GetStringValue("CrewSetName", null), false);
			CrewSetLevel.SetValue(unitParser.GetStringValue("CrewSetLevel", null), false);

			XmlNodeList nodeBpSets = Xml.GetChildElementsByName(nodeUnit, "BackpackSet");
			int count = 0;
			// The first BackpackSet element fills BpSet and the second fills BpSet2; any further
			// ones are ignored.
			foreach (XmlElement nodeBpSet in nodeBpSets)
			{
				if (count == 0) BpSet.LoadFromXml(nodeBpSet);
				if (count == 1) BpSet2.LoadFromXml(nodeBpSet);
				count++;
			}

			XmlElement nodeCrew = Xml.GetXmlElement(nodeUnit, "group");
			if (null != nodeCrew)
			{
				MissionGroup crew = new MissionGroup(_mission);
				crew.LoadFromXml(nodeCrew);
				// Set through the property so the loaded group's CrewOwner points back to this
				// unit.
				CrewGroup = crew;
			}

			XmlElement nodePassengers = Xml.GetXmlElement(nodeUnit, "passengers");
			if (null != nodePassengers)
			{
				MissionGroup passengers = new MissionGroup(_mission);
				passengers.LoadFromXml(nodePassengers);
				SetPassengers(passengers);
			}

			XmlNode nodeUnitToAttach = Xml.GetXmlElement(nodeUnit, "UnitToAttach");
			if (null != nodeUnitToAttach)
			{
				// No "tractor" element is read here; the towing side is recorded only through the
				// towing unit's UnitToAttach id.
				_unitToAttachId = (int)Xml.GetAttrValue(nodeUnitToAttach, "UnitId", -1);
			}
		}

		/// <summary>
		/// Refuses to save a unit without a classification or type, throwing
		/// InvalidOperationException with the unit's ID. OnCopy and OnCut catch that exception and
		/// show it to the user. The rest is written conditionally: blocking flags for non-humans,
		/// personal data for humans, division number for vehicles, crew set only when named,
		/// backpack sets only when set.
		/// </summary>
		public void SaveToXml(System.Xml.XmlElement nodeUnit)
		{
			if (Classification.IsEmpty)
			{
				throw new InvalidOperationException("Unit classification field is empty. See unit with Id = " + this.UnitID);
			}
			if (Unit.IsEmpty)
			{
				throw new InvalidOperationException("Unit type field is empty. See unit with Id = " + this.UnitID);
			}
			if (!IsHuman())
			{
				Xml.AppendAttribute(nodeUnit, "blocked", _blocked.ToString());
				Xml.AppendAttribute(nodeUnit, "blockedcrew", _blockedCrew.ToString());
			}
			Xml.AppendNode(nodeUnit, "Name", Name);
			Xml.AppendNode(nodeUnit, "UnitID", UnitID);
			Xml.AppendNode(nodeUnit, "HealthMultiplier", HealthMultiplier);
			Xml.AppendNode(nodeUnit, "FullName", FullName);
			if (IsHuman())
			{
				Xml.AppendNode(nodeUnit, "Job", Job);
				// The human skin is written only for missions whose template type is NONE.
				if (Mission.TemplateType == Mission.MissionTemplateType.NONE)
					Xml.AppendNode(nodeUnit, "HumanSkin", HumanSkin);

				XmlNode nodePerson = Xml.CreateNode(nodeUnit, "Person");
				Person.SaveToXml((XmlElement) nodePerson);
				XmlNode nodeSkills = Xml.CreateNode(nodeUnit, "Skills");
				Skills.SaveToXml((XmlElement) nodeSkills);
			}
			Xml.AppendNode(nodeUnit, "Point", Point.ToString());
			Xml.AppendNode(nodeUnit, "Azimut", _azimuth);

			Xml.AppendNode(nodeUnit, "VehicleSkin", VehicleSkin);
			if (IsVehicle())
			{
				this.DivisionNumber.SaveToXml(nodeUnit);
			}
			if (CrewSetName.IsNotEmpty)
			{
				Xml.AppendNode(nodeUnit, "CrewSetName", CrewSetName);
				Xml.AppendNode(nodeUnit, "CrewSetLevel", CrewSetLevel);
			}
			if (BpSet.BpSetName.Value != BP_SET_EMPTY)
			{
				BpSet.SaveToXml(nodeUnit);
			}
			if (BpSet2.BpSetName.Value != BP_SET_EMPTY)
			{
				BpSet2.SaveToXml(nodeUnit);
			}
			if (unitToAttach != null)
			{
				XmlNode nodeUnitToAttach = Xml.AppendNode(nodeUnit, "UnitToAttach", unitToAttach.Name);
				Xml.AppendAttribute(nodeUnitToAttach, "UnitId", unitToAttach.UnitID.ToString());
			}
			// A towed unit writes its tractor's name and ID as well, although LoadFromXml does not
			// read this element back.
			if (_tractor != null)
			{
				XmlNode nodeTractor = Xml.AppendNode(nodeUnit, "tractor", _tractor.Name);
				Xml.AppendAttribute(nodeTractor, "UnitId", _tractor.UnitID.ToString());
			}
			if (CrewGroup != null)
			{
				XmlNode nodeCrew = Xml.CreateNode(nodeUnit, "group");
				CrewGroup.SaveToXml((XmlElement) nodeCrew);
			}
			if (PassengerGroup != null)
			{
				XmlNode nodePassengers = Xml.CreateNode(nodeUnit, "passengers");
				PassengerGroup.SaveToXml((XmlElement) nodePassengers);
			}

		}

		/// <summary>
		/// Takes the "Classification/Country/DirName" text from FullName and loads the unit data
		/// from under Data\Units. A null name is ignored, and unknown data is only traced as an
		/// error. Humans and detachments get their unit value prefixed with the country: with
		/// country "C" and folder "Rifle" it becomes "C_Rifle", unless it already starts with "C".
		/// Vehicles look up an editor texture, and other units get default person presets.
		/// </summary>
		public void UpdateFromFullName(string fullName)
		{
			if (null == fullName) return;
			_data = ACUnitData.getOrCreateACUnitData(JavaPath.AddPrefix("Data\\Units", fullName));
			if (null != _data)
			{
				Classification.SetValue(ClassificationTypesParser.GetName(Data.unitClassification), false);
				Country.SetValue(CountryParser.GetName(Data.country), false);
				Unit.SetValue(Data.DirName, false);
				if (IsHuman() || IsDetachment())
				{
					if (!Unit.Value.StartsWith(Country.Value))
						Unit.SetValue(Country + "_" + Unit, false);
				}
				if (IsVehicle())
				{
					string meshName = Data.meshName;
					if (null != meshName)
					{
						// The editor variant of the texture is used: "a.tga" becomes
						// "a_editor.tga". The name is dropped when that file does not exist.
						m_textureName = MissionGroup.GetTextureName(meshName, fullName.ToString());
            if (null != m_textureName)
              m_textureName = m_textureName.Replace(".tga", "_editor.tga");
						if ((null == m_textureName) || (false == File.Exists(m_textureName)))
						{
							m_textureName = null;
							return;
						}
					}
					else
					{
						Log.WriteLog("No mesh found in base for unit " + fullName, "Error");
						return;
					}
				}
				else
				{
					_person.SetDefaultPresetsIfEmpty(Data);
				}
			}
			else
			{
				Trace.TraceError("Unit " + fullName + " is not found");
			}
		}

		#endregion

		#region IContextMenu Members

		/// <summary>
		/// Copy and Cut appear only for non-human units with a type. Delete is always present. Add
		/// Crew is offered for vehicles and detachments with a type, and navigation items appear
		/// only when there are passengers or a towed unit.
		/// </summary>
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			MenuItem item;
			string title = "[" + Name + "] ";

			bool bIsHuman = IsHuman();
			if (Unit.IsNotEmpty && !bIsHuman)
			{
				item = new MenuItem(title + "Copy");
				item.Click += OnCopy;
				item.Shortcut = Shortcut.CtrlC;
				menu.MenuItems.Add(item);
			}
			item = new MenuItem(title + "Delete");
			item.Click += OnDelete;
			item.Shortcut = Shortcut.Del;
			menu.MenuItems.Add(item);

			if (Unit.IsNotEmpty && !bIsHuman)
			{
				item = new MenuItem(title + "Cut");
				item.Click += OnCut;
				item.Shortcut = Shortcut.CtrlX;
				menu.MenuItems.Add(item);
			}
			if (IsVehicle() || IsDetachment())
			{
				if (Unit.IsNotEmpty)
				{
					item = new MenuItem(title + "Add Crew");
					FillCrewMenuItem(item);
					menu.MenuItems.Add(item);
				}
			}
			if (PassengerGroup != null)
			{
				item = new MenuItem("Go to passengers");
				item.Click += OnGoToPassengers;
				menu.MenuItems.Add(item);
			}
			if (GetUnitToAttach() != null)
			{
				item = new MenuItem("Go to trailer");
				item.Click += OnGoToTrailer;
				menu.MenuItems.Add(item);
			}
			return menu;
		}

		void OnCopy(object sender, EventArgs e)
		{
			try
			{
				CopyToClipboard();
			}
			catch (InvalidOperationException ex)
			{
				MessageBox.Show("MissionEditor cannot copy the unit. Reason: " + ex.Message, "Error when copying a unit",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		void OnDelete(object sender, EventArgs e)
		{
			// The group is captured before Remove so selection can move to it afterwards.
			MissionGroup group = OwnerGroup;
			Remove();
			if (null != group)
			{
				Selection.Instance.Set(group);
				Selection.Instance.NotifySelectionChanged(eUpdateViewAction.TreeViewUpdated);
			}
		}

		void OnCut(object sender, EventArgs e)
		{
			try
			{
				// Copy must succeed before Remove runs, so a unit that fails to serialize is never
				// removed.
				CopyToClipboard();
				Remove();
			}
			catch (InvalidOperationException ex)
			{
				MessageBox.Show("MissionEditor cannot cut the unit. Reason: " + ex.Message, "Error when cutting a unit",
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		void OnAddCrew(object sender, EventArgs e)
		{
			if (sender is MenuItem)
			{
				MenuItem menu = sender as MenuItem;
				if (null != menu)
				{
					// The menu structure from FillCrewMenuItem is relied on here: the parent
					// item's text is the crew set name and the clicked item's text is the level
					// name.
					AddCrewFromCrewSet(((MenuItem)menu.Parent).Text, menu.Text);
					DocumentManager.Instance.UpdateViews(this, UpdateViewArgs.UpdateAll);
				}
			}
		}

		public void OnGoToPassengers(object sender, EventArgs e)
		{
			if (PassengerGroup != null)
			{
				Mission mis = this.GetDocument() as Mission;
				if (mis != null)
				{
					Selection.Instance.Set(PassengerGroup);
					Selection.Instance.NotifySelectionChanged(eUpdateViewAction.TreeViewUpdated);
				}
			}
		}

		private void OnGoToTrailer(object sender, EventArgs e)
		{
			MissionUnit unit = GetUnitToAttach();
			if (unit != null)
			{
				Mission mis = this.GetDocument() as Mission;
				if (mis != null)
				{
					Selection.Instance.Set(unit);
					Selection.Instance.NotifySelectionChanged(eUpdateViewAction.TreeViewUpdated);
				}
			}
		}

		#endregion

		/// <summary>
		/// Builds one submenu per crew set of the unit's own country, each listing every level
		/// except UNKNOWN, with OnAddCrew as the click handler.
		/// </summary>
		public void FillCrewMenuItem(MenuItem menuItem)
		{
			menuItem.MenuItems.Clear();
			if (null != _data)
			{
				ACUnitPart[] sets = _data.getPartList().getACCrewSets();
				if (null != sets)
				{
					foreach (ACCrewSet set in sets)
					{
						if (set.Country == _data.country)
						{
							Array levels = Enum.GetValues(typeof(LevelTypes));
							// One slot fewer than the enum size, since UNKNOWN is skipped; this
							// assumes UNKNOWN is a single enum value.
							MenuItem[] menus = new MenuItem[levels.Length - 1];
							int i = 0;
							foreach (LevelTypes level in levels)
							{
								if (level != LevelTypes.UNKNOWN)
								{
									menus[i++] = new MenuItem(LevelTypesParser.GetName(level), new EventHandler(OnAddCrew));
								}
							}
							menuItem.MenuItems.Add(set._name, menus);
						}
					}
				}
			}
		}

		public void Remove()
		{
			// Removal runs as a command through the editor's command environment instead of
			// editing the group directly.
			Editor.Root.Instance.CmdEnv.Do( new MissionEditor.EditorLogic.Commands.Command_RemoveUnitFromGroup( this ), true );
		}

		/// <summary>
		/// Shared marker passed to UpdateViews by AddCrewFromCrewSet.
		/// </summary>
		public static readonly EventArgs eventTreeViewSelectMe = new EventArgs();

		#region IGetTreeNode Members

		public TreeNode GetTreeNode()
		{
			// The check box mirrors Visible, and the tag lets the tree map the node back to this
			// unit.
			TreeNode node = new TreeNode( GetTreeNodeTitle() );
			node.Tag = this;
			node.Checked = _visible;

			if ( CrewGroup != null )
			{
				TreeNode crewNode = CrewGroup.GetTreeNode() ;
				node.Nodes.Add( crewNode );
			}
			// Units that can carry passengers, outside reserve groups, get a passengers node
			// titled with the linked group's name, plus a trailer node when a towed unit resolves.
			// Both nodes take the owner group's color, and OwnerGroup is dereferenced here, so the
			// unit must be in a group.
			if (CanHavePassengers() && !OwnerGroup.isReserveGroup())
			{
				PassengersView pv = new PassengersView(this) ;
				TreeNode passengersNode = new TreeNode(pv.GetTreeNodeTitle());
				passengersNode.Tag = pv;
				passengersNode.Checked = true;
				if ( OwnerGroup != null )
					passengersNode.ForeColor = OwnerGroup._getColor();
				node.Nodes.Add(passengersNode);
				if (PassengerGroup != null)
				{
					passengersNode.Text = passengersNode.Text + " : " + PassengerGroup.Name;
				}
				MissionUnit unimo = GetUnitToAttach();
				if( unimo != null )
				{
					TreeNode tvn = new TreeNode();
					tvn.Checked = true;
					tvn.Tag = new TrailerView( unimo );
					tvn.ForeColor = OwnerGroup._getColor();
					node.Nodes.Add( tvn );
				}
			}

			return node;
		}

		#endregion

		#region ValueAfterChange Members

		private void ValueAfterChange_Country(StringVariant sender, string newValue)
		{
			// Clearing the type forces a new pick from the list filtered by the new country.
			Unit.Value = "";
			_mission.Modified = true;
		}

		private void ValueAfterChange_Classification(StringVariant sender, string newValue)
		{
			Unit.Value = "";
			_mission.Modified = true;
			// A classification change can stop the unit from being a tractor or a towable
			// artillery piece, so tow links are broken in both directions and the views refreshed.
			if (_unitToAttachId > 0)
			{
				SetUnitToAttach(null);
				DocumentManager.Instance.UpdateViews(GetDocument(), UpdateViewArgs.UpdateAll);
			}
			if( _tractor != null )
			{
				_tractor.SetUnitToAttach( null );
				DocumentManager.Instance.UpdateViews(GetDocument(), UpdateViewArgs.UpdateAll);
			}
		}

		/// <summary>
		/// Reloads data for the new type, then names the unit after its type when country,
		/// classification and type are all set, and "Unit&lt;ID&gt;" otherwise (for example
		/// "Unit17"). Backpack sets are cleared, and the cached backpack view is dropped so it is
		/// rebuilt over the cleared set.
		/// </summary>
		private void ValueAfterChange_Unit(StringVariant sender, string newValue)
		{
			OnCountryTypeOrUnitChanged();
			if (IsDefined())
			{
				_name = Unit.Value;
			}
			else
			{
				Name = "Unit" + UnitID;
			}
			BpSet.Clear();
			BpSet2.Clear();
			_bpSetView = null;
			_mission.Modified = true;
			DocumentManager.Instance.UpdateViews(GetDocument(), UpdateViewArgs.UpdateAll);
		}

		private void OnCountryTypeOrUnitChanged()
		{
			if (null != m_texture)
			{
				Utils.Resources.Instance.PutTexture(m_texture);
				m_texture = null;
			}
			m_textureName = null;
			if (Classification.IsNotEmpty && Country.IsNotEmpty && Unit.IsNotEmpty)
			{
				string dataFile = Classification.Value + "\\" + Country.Value + "\\" + Unit.Value;
				string dataFileWithPrefix = JavaPath.AddPrefix("data\\units", dataFile);
				Data = ACUnitData.getOrCreateACUnitData(dataFileWithPrefix);
                if (null != Data)
                {
                    string meshName = Data.meshName;
                    if (meshName != null)
                    {
                        m_textureName = MissionGroup.GetTextureName(meshName, Unit.Value);
                    }
                }
			}
			HumanSkin.Value = null;
			BpSet.Clear();
			BpSet2.Clear();
			PassengerGroup = null;
			UnitToAttach.Value = null;
			CrewGroup = null;
			CrewSetName.Value = null;
			VehicleSkin.Value = null;
		}

		private void ValueAfterChange_CrewSetName(StringVariant sender, string newValue)
		{
			RecreateCrew();
			_mission.Modified = true;
		}

		private void ValueAfterChange_SetModified(StringVariant sender, string newValue)
		{
			if (_mission != null) _mission.SetModified();
		}

		private void ValueAfterChange_CrewSetLevel(StringVariant sender, string newValue)
		{
			RecreateCrew();
			_mission.Modified = true;
		}

		/// <summary>
		/// Recreate crew series when level or crew set name is changed.
		/// </summary>
		private void RecreateCrew()
		{
			// A crew set change rebuilds only an existing crew, and only once both name and level
			// are set. Units without a crew are left without one.
			if ((CrewGroup != null) && CrewSetName.IsNotEmpty && CrewSetLevel.IsNotEmpty)
			{
				AddCrewFromCrewSet(CrewSetName.Value, CrewSetLevel.Value);
				DocumentManager.Instance.UpdateViews(this, UpdateViewArgs.UpdateAll);
			}
		}

		#endregion

		#region IDocumentData Members

		public IDocument GetDocument()
		{
			// A unit reaches its document only through its owner group; a detached unit has none.
			if (null == _ownerGroup)
				return null;
			else
				return _ownerGroup.GetDocument();
		}

		#endregion

		#region IViewPointable Members

		public RectangleF GetWorldRect()
		{
			// Non-humans use a 6 by 3 box centered on the point, and humans a HUMAN_RADIUS square.
			// For a vehicle at (100,50) this gives x from 97 to 103 and y from 48.5 to 51.5.
			float w = 6;
			float h = 3;
			if (IsHuman())
			{
				w = h = HUMAN_RADIUS;
			}
			return new RectangleF(_point.X - w/2, _point.Y - h/2, w, h);
		}

		public System.Drawing.PointF GetWorldPoint()
		{
			return Point.Value;
		}

		public void SetWorldPoint(System.Drawing.PointF pos)
		{
			Point.Value = pos;
		}

		#endregion

		#region ISelectable Members

		private bool _selected = false;

		public void Select(bool bSelect)
		{
			_selected = bSelect;
		}

		public bool IsSelected()
		{
			return _selected;
		}

		#endregion

		#region IRotateble Members

		[Browsable(false)]
		internal UnitAzimuthDragger AzimuthDragger
		{
			get
			{
				if (null == m_azimuthDragger)
				{
					// Created on first use and not serialized; Clone resets it so the copy builds
					// its own.
					m_azimuthDragger = new UnitAzimuthDragger(this);
				}
				return m_azimuthDragger;
			}
		}

		#endregion

		#region ITreeNodeCheck Members

		public void SetTreeNodeCheck(bool bCheck)
		{
			// The tree check box maps straight onto visibility.
			Visible = bCheck;
		}

		public bool GetTreeNodeCheck()
		{
			return Visible;
		}
		#endregion

		#region ITreeNodeTitle Members

		public string GetTreeNodeTitle()
		{
			string textNode = Name;
			return textNode;
		}

		#endregion

		#region ICopyable Members

		public void CopyToClipboard()
		{
			System.Windows.Forms.Clipboard.SetDataObject(GetDataObject());
		}

		#endregion

		#region IDataSource Members

		public IDataObject GetDataObject()
		{
			DataObject o = new DataObject();
			// The unit travels as its XmlObjectSerializer text in the plain-text format, the same
			// text produced for binary serialization.
			o.SetData(DataFormats.Text, true, XmlObjectSerializer.GetSerializeText(this));
			return o;
		}

		public DragDropEffects GetAllowedEffects()
		{
			// Humans cannot be dragged; other units can be copied or moved.
			if (IsHuman())
				return DragDropEffects.None;
			return DragDropEffects.Copy | DragDropEffects.Move;
		}

		#endregion
	}
}
