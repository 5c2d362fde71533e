/*
 * Declares a constant ini path, a debug flag, private lists, a hashtable, flags and time values.
 * The constructor assigns nothing, so the reference fields stay null and the flags and numbers
 * start at false and zero.
 */
using System.Collections;
using Editor.SectFile;

namespace Editor.JavaClasses
{
	public class Visib
	{
		public const string visibilityIniName = "data/Ai/visibility.ini";

		public const bool DEBUG_3_POINTS = true;

		private bool                    _canHideWithFOW        = false;
		private bool                    _isNetworkUpdated      = false;
		private IList					_all;
		private IList					_enemies;
		private IList					_enemyObjs;
		private IList					_neutralObjs;
		private IList					_neutrals;
		private IList					_allies;
		private IList					_items;
		private IList					_lastCoordObjs;
		private IList					_lastTimeObjs;
		private	IList					_lastCoordLand;
		private	IList					_lastTimeLand;
		private	IList					_lastDebugAbsH;
		private	IList					_lastDebugFlags;
		private	long					_shootVisTime		   = 0;
		private Hashtable				_hashSeeingUnits;
		private IList					_nearObjects1;
		private IList					_nearObjects2;
		private long                    _needUpdateNearObjects;

		public Visib()
		{
		}
	}
}
