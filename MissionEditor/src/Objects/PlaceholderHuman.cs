/*
 * Marks one human slot inside a detachment placeholder. It takes its support group from the
 * detachment when it is built, and it reports a fixed slot number as Index instead of a place in a
 * list. Its copies keep the same detachment and slot.
 */
namespace MissionEditor.Objects
{
	/// <summary>
	/// One human slot of a detachment placeholder; its number is its slot in the detachment.
	/// </summary>
	public class PlaceholderHuman : Placeholder
	{
		private readonly PlaceholderDetachment _detachment;
		private readonly int _slot;

		public PlaceholderHuman(Mission mission, PlaceholderDetachment parent, int index)
			: base(mission, parent == null ? null : parent.getSupportGroup())
		{
			_detachment = parent;
			_slot = index;
		}

		[System.ComponentModel.Browsable(false)]
		public PlaceholderDetachment Detachment
		{
			get { return _detachment; }
		}

		public override int Index
		{
			get { return _slot; }
		}

		public override Placeholder ClonePlaceholder(Mission mission)
		{
			PlaceholderHuman ph = new PlaceholderHuman(mission, _detachment, _slot);
			ph._name = _name;
			ph._azimut = _azimut;
			ph._point = _point.Clone(mission);
			// This goes through the UnitCost setter, so a non-zero cost makes the copy's support
			// group recount its cost.
			ph.UnitCost = UnitCost;
			ph._classificationCountryUnit = new ClassificationCountryUnit(_classificationCountryUnit, mission);
			return ph;
		}
	}
}
