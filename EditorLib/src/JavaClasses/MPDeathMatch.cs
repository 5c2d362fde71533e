/*
 * Extends MPMissionBase with subtype codes 0 and 1, DM_TOTAL as their count, and private area,
 * side and subtype fields that the empty constructor leaves unset.
 */
using System.Collections;
using Editor.Localization;
using Editor.SectFile;
using Editor.JavaClasses;

namespace Editor.JavaClasses
{
    public class MPDeathMatch : MPMissionBase
    {
        public const int DM_KILL_ALL_HUMEN = 0;

        public const int DM_KILL_ALL_VEHICLES = 1;

        public const int DM_TOTAL = 2;

        private IList _areaDescriptors;

        private IList _sideDescriptors;

        private int _subType;

        public MPDeathMatch()
        {
        }
    }
}
