using System;
namespace Editor
{
/// <summary>
/// Values are bit flags and may be combined; All (7) is BuildTree | UpdateTreeSelection |
/// UpdatePropertyGrid, so a new flag must also be added to All.
/// </summary>
[Flags]
public enum eUpdateViewAction
{
	None = 0,
	BuildTree = 1,
	UpdateTreeSelection = 2,
	UpdatePropertyGrid = 4,
	All = 7,
}
}
