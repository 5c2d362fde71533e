namespace MissionEditor.EditorLogic
{
	/// <summary>
	/// What the map view edits: units or rects in the editor; the mission wizard uses the other
	/// modes for its steps.
	/// </summary>
	public enum EditMode
	{
		Units,
		Rects,
		JustSelect,
		Territory,
		Army,
		Objects,
		ArmyUnits,
		Zone,
	}
}
