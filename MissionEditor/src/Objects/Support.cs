/*
 * Edits and stores a mission's support entries. SupportList holds Support objects for one mission,
 * keeps each one pointed at that mission, and marks the mission modified on most IList edits. A
 * property grid edits the list through SupportCollectionEditor and each Support through Converter,
 * which hides NumCalls or NumAmmo depending on whether the preset is artillery. Choosing a Preset
 * loads timing and cost defaults from ACSupportPreset, and the Delay, Timeout and Calldown setters
 * keep Calldown above Delay plus Timeout. LoadFromXml and SaveToXml read and write one support
 * element, and the mission's template type picks which fields are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Microsoft.DirectX;

using Editor;
using Editor.Utils;
using Editor.Xml;
using Editor.JavaClasses;
using Editor.ComponentModel;
using Editor.ComponentModel.Property;

using MissionEditor.EditorLogic;
using PointF = System.Drawing.PointF;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Items added through Add, Insert, the indexer or FillFromArray get their Mission set to this
	/// list's mission.
	/// </summary>
	[EditorAttribute(typeof(SupportList.SupportCollectionEditor),typeof(System.Drawing.Design.UITypeEditor))]
	public class SupportList: IList
	{
		/// <summary>
		/// Shows fixed text instead of the list contents when the list is converted to a string.
		/// </summary>
		public class SupportListConverter : TypeConverter
		{

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					return true;
				}

				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(
				ITypeDescriptorContext context, 
				System.Globalization.CultureInfo culture,
				object value, 
				Type destinationType)
			{
				if (value is SupportList && destinationType == typeof(string))
				{
					return "Press ... to edit supports";
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		};

		public class SupportCollectionEditor : CollectionEditor
		{
			public SupportCollectionEditor(Type type) : base(type)
			{
			}
			protected override object CreateInstance(Type itemType)
			{
				// The new item takes the mission of the list being edited. FillFromArray, Add or
				// Insert attaches it to the list's mission again.
				SupportList list=(Context!=null && Context.PropertyDescriptor!=null)?Context.PropertyDescriptor.GetValue(Context.Instance) as SupportList:null;
				return new Support(list!=null?list._mission:null);
			}
			protected override Type CreateCollectionItemType()
			{
				return typeof(Support);
			}

		}

		/// <summary>
		/// Mission given to every Support placed in the list. Add, Clear, Insert, Remove and
		/// RemoveAt call SetModified on it, so it must be non-null for them.
		/// </summary>
		readonly Mission _mission;
		readonly IList<Support> _supports = new List<Support>();

		public SupportList(Mission mission)
		{
			_mission=mission;
		}

		public int Count
		{
			get{return _supports.Count;}
		}

		/// <summary>
		/// Returns a snapshot array, so later list changes do not affect it.
		/// </summary>
		public Support[] CreateArray()
		{
			Support[] sups=new Support[_supports.Count];
			_supports.CopyTo(sups,0);
			return sups;
		}

		/// <summary>
		/// Appends the support as is, without setting its Mission or marking the mission modified.
		/// </summary>
		public void AddFromXml(Support sup)
		{
			_supports.Add(sup);
		}
		/// <summary>
		/// Replaces the whole contents, e.g. with the editor's result. Elements that are not
		/// Support are skipped, and the mission is not marked modified here.
		/// </summary>
		public void FillFromArray(object[] values)
		{
			_supports.Clear();
			Support sup;
			foreach(object o in values)
			{
				if (o is Support)
				{
					sup=(Support) o;
					sup.Mission=_mission;
					_supports.Add(sup);
				}
				
			}
		}

		#region ICollection Members
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _supports.GetEnumerator();
		}

		/// <summary>
		/// Writes the supports into array starting at index, one slot each, so the array needs room
		/// for Count items from there.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			foreach(Support s in _supports)
			{
				array.SetValue(s,index++);
			}
		}

		public object SyncRoot
		{
			get { return null;}
		}

		public bool IsSynchronized
		{
			get { return false;}
		}
		#endregion

		#region IList Members

		/// <summary>
		/// Returns Count-1 after the append, which is the new item's index. A value that is not a
		/// Support makes the cast throw InvalidCastException before anything changes.
		/// </summary>
		public int Add(object value)
		{
			Support sup=(Support)value;
			sup.Mission=_mission;
			_supports.Add(sup);
			_mission.SetModified();
			return _supports.Count-1;
		}

		public bool Contains(object value)
		{
			return _supports.Contains((Support)value);
		}

		public void Clear()
		{
			_supports.Clear();
			_mission.SetModified();
		}

		public int IndexOf(object value)
		{
			return _supports.IndexOf((Support)value);
		}

		public void Insert(int index, object value)
		{
			Support sup=(Support)value;
			_supports.Insert(index,sup);
			sup.Mission=_mission;
			_mission.SetModified();
		}

		public void Remove(object value)
		{
			_supports.Remove((Support)value);
			_mission.SetModified();
		}

		public void RemoveAt(int index)
		{
			_supports.RemoveAt(index);
			_mission.SetModified();
		}

		public object this[int index]
		{
			get
			{
				return _supports[index];
			}
			// Replacing an item reattaches it to the list's mission but does not call SetModified.
			set
			{
				_supports[index] = (Support)value;
				_supports[index].Mission=_mission;
			}
		}

		public bool IsReadOnly
		{
			get { return false;}
		}

		public bool IsFixedSize
		{
			get { return false;}
		}

		#endregion
	}

	/// <summary>
	/// Support entry on the map that can be dragged and selected in the view. Its coordinate range,
	/// call or ammo cap and default timings depend on the chosen preset.
	/// </summary>
	[TypeConverter(typeof(Support.Converter))]
	public class Support: 
		IXmlObject,
		IViewDraggable,ISelectable
	{

		public class Converter:ExpandableObjectConverter
		{
			/// <summary>
			/// Builds the grid's property list. For a Support instance it drops NumCalls for
			/// artillery presets and NumAmmo otherwise, then sorts the named properties first,
			/// ending with whichever of the two remains.
			/// </summary>
			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection propCollection=base.GetProperties(context, value, attributes);
				int count=propCollection.Count;

				// Stays NumCalls when there is no Support instance; in that case nothing is
				// removed and both properties stay listed.
				string rpName="NumCalls";
				Support sup=(Support)context.Instance;
				if (sup!=null)
				{
					rpName=sup.getSupportDependantString();
					string propToRemove=sup.IsArtSupport()?"NumCalls":"NumAmmo";
					PropertyHelper ph=new PropertyHelper(propCollection);
					ph.RemoveProperty(propToRemove,true);
					propCollection=new PropertyDescriptorCollection(ph.Get());

				}
				return propCollection.Sort(new string[]{"Army","Preset","SpawnPoint","X","Y","H","Delay","Timeout","Calldown",rpName});
			}

		};

		/// <summary>
		/// Support kinds, numbered as the preset types of <see cref="ACSupportPreset"/>; MISC2 is
		/// the jet mortar.
		/// </summary>
		public enum SupportType
		{
			ARTILLERY = ACSupportPreset.TYPE_ARTILLERY,
			MORTAR = ACSupportPreset.TYPE_MORTAR,
			RECON = ACSupportPreset.TYPE_RECON_PLANE,
			BOMBER = ACSupportPreset.TYPE_BOMBER_PLANE,
			FIGHTER = ACSupportPreset.TYPE_FIGHTER_PLANE,
			ATTACK = ACSupportPreset.TYPE_ATTACK_PLANE,
			MISC2 = ACSupportPreset.TYPE_JET_MORTAR,
		}

		/// <summary>
		/// Preset resolved from the Preset name. While it is null, IsArtSupport is false and
		/// NumCalls has no cap.
		/// </summary>
		ACSupportPreset	_supportPreset;

		StringVariant _army;
		StringVariant _preset;

		Int32 _delay=1;//время через которое вызванная поддержка появится.
		Int32 _timeout=60; //сколько времени ее вызов будет активным.
		Int32 _calldown=1+60;// проходить должно calldown... и тогда можно опять вызывать.
		/// <summary>
		/// Follows the preset's unit cost while _dynamicCost is true.
		/// </summary>
		int _cost=0;
		/// <summary>
		/// Cleared once Cost is set through its property; after that, preset changes leave _cost
		/// alone.
		/// </summary>
		bool _dynamicCost=true;

		/// <summary>
		/// Shared by NumCalls and NumAmmo; -1 means no value has been set.
		/// </summary>
		int _numCallsOrAmmo=-1;
		float _x = 0;
		float _y = 0;
		float _h = 0;
		
		Mission _mission;
		bool _visible=true;
		bool _selected=false;

		public Support(Mission mission)
		{
			_mission=mission;
		}
		#region IViewDraggable Members

		/// <summary>
		/// Pick rectangle is a 2 by 2 square centred on the support, e.g. point (10, 5) spans x 9
		/// to 11 and y 4 to 6.
		/// </summary>
		public RectangleF GetWorldRect()
		{
			return new RectangleF(_x-1.0f,_y-1.0f,2.0f,2.0f);
		}

		public PointF GetWorldPoint()
		{
			return new PointF(_x,_y);
		}

		/// <summary>
		/// Writes the fields directly, so dragging does not apply the artillery range limit of the
		/// X and Y setters.
		/// </summary>
		public void SetWorldPoint(PointF pos)
		{
			this._x=pos.X;
			this._y=pos.Y;
		}

		#endregion

		#region ISelectable Members

		public void Select(bool select)
		{
			_selected=select;
		}

		public bool IsSelected()
		{
			return _selected;
		}

		#endregion





		/// <summary>
		/// Sets the shared value without the NumCalls cap.
		/// </summary>
		public void forceNumCallsOrAmmo(int value)
		{
			_numCallsOrAmmo=value;
		}


		[Browsable(false)]
		public Mission Mission
		{
			get{ return _mission;}
			set{ _mission=value;}
		}
		[Browsable(false)]
		public bool Visible
		{
			get{return _visible;}
			set{_visible=value;}
		}
		[Category("Support")]
		public StringVariant Army
		{
			get
			{
				if (_army==null)
				{
					// Created on first access together with its variant list and a change handler,
					// so changing Army marks the mission modified.
					_army=new StringVariant((string)null,new GetVariantsHandler(GetVariants_Army));
					_army.SetPolicy(new StringVariantPolicy(true,false));
					_army.ValueAfterChange+=new ValueChangedDelegate(ValueAfterChange_Army);
				}
				return _army;
			}
			set {_army=value;}
		}
		[Category("Support")]
		public StringVariant Preset
		{
			get
			{
				if (_preset==null)
				{
					// Registers ValueAfterChange_Preset to run after the preset name changes; that
					// handler loads the preset's defaults.
					_preset=new StringVariant((string)null,new GetVariantsHandler(GetVariants_Preset));
					_preset.SetPolicy(new StringVariantPolicy(true,false));
					_preset.ValueAfterChange+=new ValueChangedDelegate(ValueAfterChange_Preset);
				}
				return _preset;
			}
			set {_preset=value;}

		}
		[Category("Support")]
		[Description("syntax: <x> <y> <h>")]
		public string SpawnPoint
		{
			get
			{
				// Read-only text of X, Y and H separated by spaces. SaveToXml writes it, and
				// LoadFromXml parses the same form back.
				return X+" "+Y+" "+H;
			}		
		}

		[Category("Support")]
		[RefreshProperties(RefreshProperties.All)]
		public float X
		{
			get { return _x;	}
			set	{ 
				_x = value;
				
				// Only artillery presets limit the coordinate, to the range -2000 to 4000; e.g.
				// 5000 becomes 4000, and other supports keep any value.
				if (IsArtSupport())
				{
					if (_x<-2000)
						_x=-2000;
					if (_x>4000)
						_x=4000;
				}
			}
		}
		[Category("Support")]
		[RefreshProperties(RefreshProperties.All)]
		public float Y
		{
			get { return _y; }
			set 
			{ 
				_y = value;
				// Uses the same artillery-only limit as X.
				if (IsArtSupport())
				{
					if (_y<-2000)
						_y=-2000;
					if (_y>4000)
						_y=4000;
				}
			}
		}
		[Category("Support")]
		[RefreshProperties(RefreshProperties.All)]
		public float H
		{
			get 
			{ 
				return _h; 
			}
			set 
			{ 
				_h = value; 
			}
		}


		[Category("Support")]
		[Description("Delay in seconds after which the support spawns")]
		public int Delay
		{
			get{ return _delay;}
			set
			{
				_delay=value;
				// Keeps Calldown above Delay plus Timeout. With Timeout 60 and Calldown 61,
				// setting Delay to 10 gives 70, which is at least 61, so Calldown becomes 71.
				if (_delay+_timeout>=Calldown)
				{
					Calldown=_delay+_timeout+1;
				}
			}
		}
		[Category("Support")]
		[Description("Timeout in seconds during which the support is on\nTimeout>=10")]
		public int Timeout
		{
			get{ return _timeout;}
			set
			{
				_timeout=value;
				// Timeout is never stored below 10, e.g. 5 becomes 10 before the Calldown check.
				if (_timeout<10)
					_timeout=10;
				if (_delay+_timeout>=Calldown)
				{
					Calldown=_delay+_timeout+1;
				}
			}
		}
		[Category("Support")]
		[Description("Calldown in seconds. Minimum time delay between the support calls\nDelay+Timeout<Calldown")]
		public int Calldown
		{
			get{ return _calldown;}
			set
			{
				// Accepts only values greater than Delay plus Timeout; anything else becomes that
				// sum plus 1, e.g. 50 with Delay 1 and Timeout 60 becomes 62.
				if ((_delay+_timeout)<value)
				{
					_calldown=value;
				}
				else
				{
					_calldown=_delay+_timeout+1;
				}
			}
		}
		[Category("Support")]
		[Description("Defines how much the support costs.")]
		public int Cost
		{
			get{return _cost;}
			set
			{
				// Setting Cost by hand stops later preset changes from overwriting it.
				_cost=value;
				_dynamicCost=false;
			}
		}
		[Category("Support")]
		[Description("NumCalls is a number of available calls of the support")]
		public int NumCalls
		{
			get{ return _numCallsOrAmmo;}
			set
			{
				_numCallsOrAmmo=value;
				// A preset with a positive default call count caps the value, e.g. a cap of 3
				// turns 5 into 3; a count of 0 or less means no cap.
				if (_supportPreset!=null && _supportPreset.defCallsCount>0 &&   
					_numCallsOrAmmo>_supportPreset.defCallsCount)
				{
					_numCallsOrAmmo=_supportPreset.defCallsCount;
				}

			}
		}

		[Category("Support")]
		[Description("NumAmmo is a number of available ammo of the support")]
		public int NumAmmo
		{
			get{ return _numCallsOrAmmo;}
			set
			{
				_numCallsOrAmmo=value;
			}
		}




		/// <summary>
		/// Preset names offered in the grid, sorted alphabetically.
		/// </summary>
		private static IList GetVariants_Preset()
		{
			ArrayList list=new ArrayList();
			foreach(string s in ACSupportPreset.All.Keys)
			{
				list.Add(s);
			}
			list.Sort();
			return list;
		}
		/// <summary>
		/// Army indexes offered in the grid include only armies with an index above 0. They are
		/// sorted as strings, so 10 comes before 2.
		/// </summary>
		private IList GetVariants_Army()
		{
			ArrayList list=new ArrayList();
			int armyIndex;
			foreach(MissionArmy army in _mission.Armies)
			{
				armyIndex=army.Index;
				if (armyIndex>0)
					list.Add(armyIndex.ToString());
			}
			list.Sort();
			return list;
		}


		/// <summary>
		/// Returns false while no preset is set, so X, Y and the NumCalls or NumAmmo choice treat
		/// the support as non-artillery.
		/// </summary>
		public bool IsArtSupport()
		{
			if (_supportPreset==null) return false;
			return _supportPreset.isArtilleryType();
		}
		public string getSupportDependantString()
		{
			if (!IsArtSupport())
				return "NumCalls";
			else
				return "NumAmmo";
		
		}
		/// <summary>
		/// Both branches read the same shared field and return it as text.
		/// </summary>
		public string getSupportDependantValue()
		{
			if (!IsArtSupport())
			{
				int i=NumCalls;
				return i.ToString();
			}
			else
			{
				return NumAmmo.ToString();}
		}


		[Browsable(false)]
		public ACSupportPreset SupportPreset
		{
			get{return _supportPreset;}
		}
		private void ValueAfterChange_Preset(StringVariant sender,string newValue)
		{
			// Writes the preset's Delay, Timeout and Calldown defaults straight into the fields,
			// so the setters' minimum and ordering rules are not applied to them. Cost follows the
			// preset only while _dynamicCost is set.
			_supportPreset=ACSupportPreset.GetOrCreatePreset(newValue);
			if (_supportPreset!=null)
			{
				_delay=(int)_supportPreset.defDelay;
				_timeout=(int)_supportPreset.defTimeout;
				_calldown=(int)_supportPreset.defCalldown;

				if (_dynamicCost)
				{
					_cost=_supportPreset.UnitData.Cost;
				}
			}
			_mission.Modified=true;
		}

		private void ValueAfterChange_Army(StringVariant sender,string newValue)
		{
			_mission.Modified=true;
		}
		#region IXmlObject Members

		public void LoadFromXml(XmlElement node)
		{
			// Army falls back to 1 when the element has no Army value.
			Army.SetValue(Xml.GetValue(node,"Army","1"),false);
			
			string spawnPoint=Xml.GetValue(node,"SpawnPoint","0 0 0");
			// Expects three numbers. Fewer values or a failed cast reset all three coordinates to
			// 0.
			object[] parsedPoint=StringParser.ObjectArrayFromString(typeof(float),spawnPoint);
			try
			{
				_x=(float)parsedPoint[0];
				_y=(float)parsedPoint[1];
				_h=(float)parsedPoint[2];
			}
			catch{			
				_x=0;
				_y=0;
				_h=0;
			}

			string preset=Xml.GetValue(node,"Preset","none");
			Preset.SetValue(preset,false);
			// Resolved directly here so that IsArtSupport and the NumCalls cap below see the
			// loaded preset.
			_supportPreset=ACSupportPreset.GetOrCreatePreset(preset);


			// Delay and Timeout load before Calldown because the Calldown setter checks against
			// them. An absent Calldown defaults to their sum plus 1.
			Delay=Xml.GetValue(node,"Delay",1);
			Timeout=Xml.GetValue(node,"Timeout",60);
			Calldown=Xml.GetValue(node,"Calldown",Delay+Timeout+1);
			// Setting Cost clears _dynamicCost, so the stored flag is read right after to restore
			// it.
			Cost=Xml.GetValue(node,"Cost",0);
			_dynamicCost=Xml.GetValue(node,"DynamicCost",true);
			// A value of -1 means the element has no NumCalls, and the preset's default call count
			// is used instead.
			NumCalls=Xml.GetValue(node,"NumCalls",-1);
			if (NumCalls==-1 && _supportPreset!=null)
				NumCalls=_supportPreset.defCallsCount;
			// NumCalls and NumAmmo share one field, so NumAmmo is loaded last and overrides
			// NumCalls. A missing NumAmmo leaves -1 for artillery and keeps the NumCalls value
			// for other supports.
			NumAmmo=Xml.GetValue(node,"NumAmmo",IsArtSupport()?-1:_numCallsOrAmmo);
		}

		public void SaveToXml(XmlElement parentNode)
		{
			XmlElement xmlNode;
			// The static Mission.TemplateType picks what is written. NONE writes Army, SpawnPoint
			// and Preset; ARMY_TEMPLATE writes Preset and a zero spawn point; BF532 writes only
			// SpawnPoint and Preset.
			xmlNode=Xml.CreateNode(parentNode,"support");

			//Нет шаблонов -  дополнительная поддержка, 
			if (MissionEditor.Objects.Mission.TemplateType==MissionEditor.Objects.Mission.MissionTemplateType.NONE)
			{
				Xml.AppendNode(xmlNode,"Army",Army);
				Xml.AppendNode(xmlNode,"SpawnPoint",SpawnPoint);
				Xml.AppendNode(xmlNode,"Preset",Preset);
			}
			else if(MissionEditor.Objects.Mission.TemplateType==MissionEditor.Objects.Mission.MissionTemplateType.ARMY_TEMPLATE)
			{
				Xml.AppendNode(xmlNode,"Preset",Preset);
				Xml.AppendNode(xmlNode,"SpawnPoint","0 0 0");
			}
			else if (MissionEditor.Objects.Mission.TemplateType==MissionEditor.Objects.Mission.MissionTemplateType.BF532)
			{
				Xml.AppendNode(xmlNode,"SpawnPoint",SpawnPoint);
				Xml.AppendNode(xmlNode,"Preset",Preset);
			}
			// Every template type other than BF532 also gets the timing, cost and count fields,
			// and NumCalls and NumAmmo carry the same shared value.
			if (MissionEditor.Objects.Mission.TemplateType!=MissionEditor.Objects.Mission.MissionTemplateType.BF532)
			{
				Xml.AppendNode(xmlNode,"Delay",Delay.ToString());
				Xml.AppendNode(xmlNode,"Timeout",Timeout.ToString());
				Xml.AppendNode(xmlNode,"Calldown",Calldown.ToString());
				Xml.AppendNode(xmlNode,"Cost",Cost.ToString());
				Xml.AppendNode(xmlNode,"DynamicCost",_dynamicCost.ToString());
				Xml.AppendNode(xmlNode,"NumCalls",NumCalls.ToString());
				Xml.AppendNode(xmlNode,"NumAmmo",NumAmmo.ToString());
			}
		}

		#endregion

		public override string ToString()
		{
			
			// Shows the preset name once the Preset variant exists, and otherwise the type name.
			if (this._preset!=null)
			{
				return _preset.Value;
			}
			return base.ToString ();
		}
	}
}
