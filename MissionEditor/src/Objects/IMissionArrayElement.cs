namespace MissionEditor.Objects
{
	/// <summary>
	/// A named map element (point, rect or zone) that a mission array can link to.
	/// </summary>
	public interface IMissionArrayElement
	{
		/// <summary>
		/// Name the links refer to.
		/// </summary>
		string ElementName { get; }

		/// <summary>
		/// Element kind written in a link: "point", "rect" or "zone".
		/// </summary>
		string GetLinkStringType();
	}
}
