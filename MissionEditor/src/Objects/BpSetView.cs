using System.ComponentModel;

using Editor.ComponentModel.Property;

namespace MissionEditor.Objects
{
	/// <summary>
	/// Property-grid view of a unit's backpack set: the set name to choose and its item groups.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BpSetView
	{
		private readonly BPSetForUnit _bpSet;

		public BpSetView(BPSetForUnit bpSet)
		{
			_bpSet = bpSet;
		}

		[Description("Backpack set of the unit")]
		public StringVariant Name
		{
			get { return _bpSet.BpSetName; }
			set { _bpSet.BpSetName.SetValue(value, true); }
		}

		[Description("Item groups of the backpack set")]
		public BpItemsGroup[] Groups
		{
			get { return (BpItemsGroup[])_bpSet.BpSet.m_BPSetGroups.ToArray(typeof(BpItemsGroup)); }
		}

		public override string ToString()
		{
			return _bpSet.ToString();
		}
	}
}
