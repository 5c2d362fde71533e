namespace Editor.Utils {
/// <summary>
/// Parts of an id string.
/// </summary>
public enum IdStringPart
{
	/// <summary>
	/// Index of each part within an id string.
	/// </summary>
	id			=0,
	Value		=1,
	External	=2,
}

}
