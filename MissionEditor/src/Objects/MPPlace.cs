/*
 * Stores a multiplayer placement as a position point and a target point chosen from the mission's
 * points, owned either by an MPPlaces collection (a DeplPlace of an area) or by a MissionArmy (an
 * army place), never both. Property grid edits go through the nested converters, which offer only
 * the names of points that are free and differ from the other field. Removing a mission point
 * clears links here and records which fields were cleared as bit flags, so RestoreLinksToPoint can
 * put them back for undo. Verification reports empty fields, points shared with other spawn
 * places, and a pos equal to the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using Editor;
using Editor.Xml;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Linked to either floatzone or army.
	/// </summary>
	public class MPPlace : IContextMenu, IXmlObject, Editor.CommonInterfaces.IVerifiable
	{
		/// <summary>
		/// Bit flags recording which field linked a removed point; a place whose pos and target
		/// were both that point is recorded as 3.
		/// </summary>
		private const int RL_POS = 1;
		private const int RL_TARGET = 2;

		private MissionPoint _pos;
		private MissionPoint _target;
		private readonly MPPlaces _mpplacesOwner;
		private readonly MissionArmy _armyOwner;
		private readonly Mission _owner;
		private bool _visible = true;

		public MPPlace(Mission owner, MPPlaces mpplacesOwner, MissionArmy armyOwner)
		{
			_owner = owner;
			_mpplacesOwner = mpplacesOwner;
			_armyOwner = armyOwner;

			// Exactly one owner must be given; the owner kind decides whether the menu, the
			// uniqueness checks and the descriptions treat this as a DeplPlace or an army place.
			if (_armyOwner == null && _mpplacesOwner == null)
				throw new ArgumentNullException("mpplacesOwner and awmyOwner", "Both owners are null");

			if (_armyOwner != null && _mpplacesOwner != null)
				throw new ArgumentException("mpplacesOwner and awmyOwner", "Both owners are not null");
		}

		[Description("Determines the position of the multiplayer playable army"),
		TypeConverter(typeof(PosConverter))]
		public MissionPoint Pos
		{
			get { return _pos; }
			set
			{
				// Assigning the same point again does not mark the mission modified.
				if (_pos != value)
				{
					_pos = value;
					Mission.SetModified();
				}
			}
		}

		[TypeConverter(typeof(TargetConverter)),
		Description("Determines the direction of the multiplayer playable army")]
		public MissionPoint Target
		{
			get { return _target; }
			set
			{
				if (_target != value)
				{
					_target = value;
					Mission.SetModified();
				}
			}
		}

		[Browsable(false)]
		public Mission Mission
		{
			get { return _owner; }
		}

		[Browsable(false)]
		public MPArea MPArea
		{
			get { return _mpplacesOwner.MPArea; }
		}
		
		[Browsable(false)]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public bool ContainsLinkToPoint(MissionPoint point)
		{
			if (point == null) throw new ArgumentNullException("point");
			if (point == _pos) return true;
			if (point == _target) return true;
			return false;
		}

		/// <summary>
		/// Clears Pos and/or Target when they refer to point and stores the OR of the flags for
		/// this place in result, e.g. 3 when both matched. Places with no link are not added, and
		/// the fields are cleared directly without marking the mission modified.
		/// </summary>
		internal void RemovePlaceLinksToPoint(MissionPoint point, IDictionary<MPPlace, int> result)
		{
			if (point == null) throw new ArgumentNullException("point");
			int RL = 0;
			if (_pos == point)
			{
				RL |= RL_POS;
				_pos = null;
			}
			if (_target == point)
			{
				RL |= RL_TARGET;
				_target = null;
			}
			if (RL != 0)
				result[this] = RL;
		}
		/// <summary>
		/// Reassigns through the Pos and Target setters, so restoring marks the mission modified.
		/// </summary>
		internal static void RestoreLinksToPoint(MissionPoint point, IDictionary<MPPlace, int> undoDictionary)
		{
			foreach (KeyValuePair<MPPlace, int> entry in undoDictionary)
			{
				MPPlace o = entry.Key;
				int RL = entry.Value;
				if ((RL & RL_POS) != 0)
					o.Pos = point;
				if ((RL & RL_TARGET) != 0)
					o.Target = point;
			}
		}

		// IContextMenu
		public ContextMenu GetContextMenu()
		{
			ContextMenu menu = new ContextMenu();
			// Army-owned places get an empty menu; only DeplPlaces can be added or deleted here.
			if (_mpplacesOwner != null)
			{
				MenuItem add = new MenuItem("Add New DeplPlace");
				add.Click += _mpplacesOwner.OnAddDeplPlace;
				add.Shortcut = Shortcut.Ins;
				menu.MenuItems.Add(add);

				MenuItem removeDeplPlace = new MenuItem("Delete");
				removeDeplPlace.Click += OnRemoveDeplPlace;
				removeDeplPlace.Shortcut = Shortcut.Del;
				menu.MenuItems.Add(removeDeplPlace);
			}
			return menu;
		}
		private void OnRemoveDeplPlace(object sender, EventArgs e)
		{
			_mpplacesOwner.RemoveDeplPlace(this);
		}

		#region IVerify
		/// <summary>
		/// Appends one line per problem to result; uniqueness against other spawn places is checked
		/// only for DeplPlaces.
		/// </summary>
		public void verify(StringBuilder result)
		{
			//null test
			if (_pos == null)
				result.AppendLine("Pos field of " + PostfixDescription + " is empty");
			else if (_mpplacesOwner != null) // otherwise there's no collision
			// test that this point is unique
				if (_owner.NetSpawn.ContainsLinkToPoint(_pos, this))
					result.AppendLine("Pos " + _pos.Name + " of " + PostfixDescription + " is not unique");

			//null test
			if (_target == null)
			{
				// Returning here skips the pos-equals-target check, which would otherwise read the
				// name of a null target when pos is also null.
				result.AppendLine("Target field of " + PostfixDescription + " is empty");
				return;
			}
			else if (_mpplacesOwner != null) // otherwise there's no collision
			// test that this point is unique
				if (_owner.NetSpawn.ContainsLinkToPoint(_target, this))
					result.AppendLine("Target " + _target.Name + " of " + PostfixDescription + " is not unique");
			
			//target never equal to pos
			if (_pos == _target)
				result.AppendLine("Target " + _target.Name + " of " + PostfixDescription + " must not be equal to pos");
		}
		#endregion IVerify

		[Browsable(false)]
		private string PostfixDescription
		{
			get
			{
				if (_mpplacesOwner == null)
					return "ArmyPlace of Army" + _armyOwner.Index;
				else
					return "DeplPlace of Area " + _mpplacesOwner.MPArea.Name;
			}
		}


		// IXmlObject
		public void LoadFromXml(System.Xml.XmlElement node)
		{
			// A missing pos or target element leaves the field null, matching SaveToXml, which
			// omits null fields.
			string posName = Xml.GetValue(node, "pos", null);
			if (posName == null)
				_pos = null;
			else
				_pos = Mission.Points.GetPoint(posName);

			string targetName = Xml.GetValue(node, "target", null);
			if (targetName == null)
				_target = null;
			else
				_target = Mission.Points.GetPoint(targetName);
		}

		public void SaveToXml(System.Xml.XmlElement parentNode)
		{
			if (_pos != null)
				Xml.AppendNode(parentNode, "pos", _pos.Name);
			if (_target != null)
				Xml.AppendNode(parentNode, "target", _target.Name);
		}

		private abstract class NamedPointsConverter : TypeConverter
		{
			/// <summary>
			/// Holds RL_POS or RL_TARGET, telling which field this converter edits.
			/// </summary>
			private readonly int attrType;
			public NamedPointsConverter(int attrType)
			{
				this.attrType = attrType;
			}
			public override bool GetStandardValuesSupported(
				ITypeDescriptorContext context)
			{ return true; }
			/// <summary>
			/// Exclusive standard values limit the grid to a drop-down of the listed names.
			/// </summary>
			public override bool GetStandardValuesExclusive(
				ITypeDescriptorContext context)
			{ return true; }
			public override StandardValuesCollection GetStandardValues(
				ITypeDescriptorContext context)
			{
				MPPlace o = (MPPlace)context.Instance;
				Mission mission = o.Mission;
				ArrayList al = new ArrayList();
				// Lists a point only if no other spawn place links it (checked only for
				// DeplPlaces) and it is not the other field's value: the Pos list skips the
				// current target and the Target list skips the current pos.
				foreach (MissionPoint point in mission.Points)
					if (o._mpplacesOwner == null || !mission.NetSpawn.ContainsLinkToPoint(point, o))
						if (RL_POS != attrType || o._target != point)
							if (RL_TARGET != attrType || o._pos != point)
								al.Add(point.Name);
				return new StandardValuesCollection(al);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context,
				Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context,
				System.Globalization.CultureInfo culture, Object value)
			{
				if (value is string)
				{
					MPPlace o = (MPPlace)context.Instance;
					Mission mission = o.Mission;

					// Gives null when no point has the typed name.
					MissionPoint newPoint = mission.GetPointByName((string)value);
					if (newPoint != null)
						return newPoint;
					return null;
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context,
				System.Globalization.CultureInfo culture, Object value,
				Type destinationType)
			{
				// Shows a point as its name whatever destination type is asked for.
				if (value is MissionPoint)
					return ((MissionPoint)value).Name;
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
		private class PosConverter : NamedPointsConverter
		{
			public PosConverter()
				: base(RL_POS)
			{
			}
		}
		private class TargetConverter : NamedPointsConverter
		{
			public TargetConverter()
				: base(RL_TARGET)
			{
			}
		}
	}
}
