using System;
namespace Editor
{
/// <summary>
/// Values are bit flags and may be combined; All is every flag together, so a new flag must
/// also be added to All.
/// </summary>
[Flags]
public enum eUpdateViewAction
{
	None = 0,
	BuildTree = 1,
	UpdateTreeSelection = 2,
	UpdatePropertyGrid = 4,
	Add = 0x8,
	AddDeleteGroups = 0x10,
	FocusOnObject = 0x20,
	ItemModified = 0x40,
	MissionObjectsChanged = 0x80,
	NEED_CHANGE_OBJECT = 0x100,
	RefreshFormation = 0x200,
	RemoveAll = 0x400,
	Replace = 0x800,
	SelectionChanged = 0x1000,
	StructureModified = 0x2000,
	TreeViewUpdated = 0x4000,
	Triggers = 0x8000,
	UpdateForced = 0x10000,
	UpdateMapAndUpdateSelectionChanged = 0x20000,
	Update_ForceSelect = 0x40000,
	UserChangedSelection = 0x80000,
	ViewportSelection = 0x100000,
	All = 0x1FFFFF,
}
}
