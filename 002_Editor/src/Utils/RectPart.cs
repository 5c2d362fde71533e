using System;

namespace Editor.Utils
{
	//describes which part of a rectangle a point belongs to
	[Flags]
	public enum RectPart
	{
		/// <summary>
		/// Flags, so a point on a corner can have two border bits set together.
		/// </summary>
		Outside     = 0x00,
		Inside		= 0x01,
		LeftBorder	= 0x02,
		RightBorder	= 0x04,
		TopBorder	= 0x08,
		BottomBorder= 0x10
	}
}
