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
		None		= 0x00,
		Move		= 0x01,
		Left		= 0x02,
		Right		= 0x04,
		Top			= 0x08,
		Bottom		= 0x10
	}
}
