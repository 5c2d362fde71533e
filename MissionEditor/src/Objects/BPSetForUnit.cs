using System;
using System.Collections;
using System.Xml;

using Editor;
using Editor.ComponentModel.Property;
using Editor.JavaClasses;
using Editor.Xml;

namespace MissionEditor.Objects
{
	/// <summary>
	/// The backpack set of a unit: the set chosen by name from the unit's data, with the item
	/// counts the user may override. "_empty_" means no set.
	/// </summary>
	public class BPSetForUnit
	{
		private readonly MissionUnit _unit;
		private readonly StringVariant _bpSetName;
		private BPSet _bpSet;
		private ArrayList _bpSets = new ArrayList();

		public BPSetForUnit(MissionUnit unit)
		{
			_unit = unit;
			_bpSet = new BPSet(unit);
			_bpSetName = new StringVariant(MissionUnit.BP_SET_EMPTY, new GetVariantsHandler(GetVariants_BpSetName));
			_bpSetName.SetPolicy(new StringVariantPolicy(true, false));
			_bpSetName.ValueAfterChange += ValueAfterChange_BpSetName;
		}

		/// <summary>
		/// Name of the chosen set; changing it fills the items from the unit data.
		/// </summary>
		public StringVariant BpSetName
		{
			get { return _bpSetName; }
		}

		/// <summary>
		/// The chosen set with its item groups.
		/// </summary>
		public BPSet BpSet
		{
			get { return _bpSet; }
		}

		[System.ComponentModel.Browsable(false)]
		public MissionUnit Unit
		{
			get { return _unit; }
		}

		/// <summary>
		/// The backpack sets the data offers, one BPSet each, in the data's order; filled by init.
		/// </summary>
		public ArrayList BPSets
		{
			get { return _bpSets; }
		}

		/// <summary>
		/// Reads the backpack sets of the data into BPSets; null data leaves the list empty.
		/// </summary>
		public void init(ACUnitData data)
		{
			_bpSets = new ArrayList();
			ACUnitPart[] sets = (data == null) ? null : data.getPartList().getACBackpackSets();
			if (sets == null)
				return;
			foreach (ACUnitPart part in sets)
			{
				BPSet bpSet = new BPSet(_unit);
				ACBackpackSet set = data.getPartList().getACBackpackSetByName(part._name);
				if (set != null)
					bpSet.Init(set, null);
				bpSet.name = part._name;
				_bpSets.Add(bpSet);
			}
		}

		public void Clear()
		{
			_bpSetName.SetValue(MissionUnit.BP_SET_EMPTY, false);
			_bpSet = new BPSet(_unit);
		}

		public BPSetForUnit Clone(MissionUnit unit)
		{
			BPSetForUnit clone = new BPSetForUnit(unit);
			clone._bpSetName.SetValue(_bpSetName.Value, false);
			clone._bpSet = _bpSet.Clone(unit);
			return clone;
		}

		private IList GetVariants_BpSetName()
		{
			ArrayList variants = new ArrayList();
			variants.Add(MissionUnit.BP_SET_EMPTY);
			if (_unit.Data != null)
			{
				ACUnitPart[] sets = _unit.Data.getPartList().getACBackpackSets();
				if (sets != null)
				{
					foreach (ACUnitPart set in sets)
						variants.Add(set._name);
				}
			}
			return variants;
		}

		private void ValueAfterChange_BpSetName(StringVariant sender, string newValue)
		{
			_bpSet = new BPSet(_unit);
			ACBackpackSet set = (_unit.Data == null) ? null : _unit.Data.getPartList().getACBackpackSetByName(newValue);
			if (set != null)
				_bpSet.Init(set, null);
			else
				_bpSet.name = newValue;
			if (_unit.Mission != null)
				_unit.Mission.SetModified();
		}

		#region XML

		/// <summary>
		/// Reads one "BackpackSet" element: the set name and any overridden item counts.
		/// </summary>
		public void LoadFromXml(XmlElement node)
		{
			_bpSet = new BPSet(_unit);
			if (_unit.Data != null)
				_bpSet.LoadFromXml(node);
			else
				_bpSet.name = Xml.GetValue(node, "Name", (string)null);
			_bpSetName.SetValue(_bpSet.name ?? MissionUnit.BP_SET_EMPTY, false);
		}

		/// <summary>
		/// Writes the set as a "BackpackSet" element under the unit's node.
		/// </summary>
		public void SaveToXml(XmlElement nodeUnit)
		{
			XmlElement node = Xml.CreateNode(nodeUnit, "BackpackSet");
			_bpSet.name = _bpSetName.Value;
			_bpSet.SaveToXml(node);
		}

		#endregion

		public override string ToString()
		{
			return _bpSetName.Value;
		}
	}
}
