/*
 * Describes one crew place of a unit, read from its ini section after the armored-part base data
 * loads. It reads the crew job, up to two weapon names, the animation table, hatch, hooks, and the
 * align and offset modes. When the base part fails to load, LoadFromIni returns false and leaves
 * all of these fields unset.
 */
using Editor.SectFile;

namespace Editor.JavaClasses
{
    /// <summary>
    /// A crew place in a unit.
    /// </summary>
    public class ACCrewPlace : ACArmoredPart
    {
        //- ####  Job  ####
        private Job _job;
        //- ####  Weapon1  ####
        private string _weapon1Name;
        //- ####  Weapon2 ####
        private string _weapon2Name;

        //- ####  Animator  ####
        private string _crewAnimTable;

        //- ####  Hatch  ####
        private string _hatch;

        //- ####  External  ####
        private bool _bInternal;

        //- ####  Hook  ####
        private string _hookNameCrewPlacement;
        //- ####  Hook_In  ####
        private string _hookInName;
        //- ####  Hook_Out  ####
        private string _hookOutName;
        //- ####  AlignMode  ####
        private int _alignMode;
        //- ####  OffsetMode  ####
        // 0 - NONE     1 - ANIM       2 - FORCE  3 - SECTOR
        private int _offsetMode;
        /// <summary>
        /// Read only when OffsetMode is SECTOR. Otherwise they keep their previous values, which
        /// are 0 on a new object.
        /// </summary>
        private float _sectorMin;
        private float _sectorMax;
        private bool _isInitialFreeCrew;
        private bool _visBlind;
        private bool _visUseSelfTraceOnly;
        private bool _visSector;
        private string[] _visHookNames;
        private int[] _visHookIds;
        private float[][] _visSectorAngles;
        private string[] _visOptics;

        public ACCrewPlace(string typeName, int typeId, string name)
            : base(typeName, typeId, name)
        {
        }


        public override bool LoadFromIni(ACUnitData owner, ISection iSect)
        {
            if (base.LoadFromIni(owner, iSect))
            {
                //- ####  Job  ####
                string strJob = SectFileParser.GetString(iSect, "Job", "Passenger");
                // A missing Job key is parsed as "Passenger".
                _job = JobParser.Parse(strJob);

                //- ####  Weapon  ####
                _weapon1Name = SectFileParser.GetString(iSect, "Weapon1", null);
                // Both weapon names stay null when their keys are absent. Below, External defaults
                // to true, so a place without that key is not internal.
                _weapon2Name = SectFileParser.GetString(iSect, "Weapon2", null);

                // - ####  Animator ####   
                _crewAnimTable = SectFileParser.GetString(iSect, "Animator", "");

                // - ####  Hatch  ####
                _hatch = SectFileParser.GetString(iSect, "Hatch", "");

                // - ####  External  ####
                _bInternal = !(SectFileParser.GetBool(iSect, "External", true));

                // - ####  Hook  ####
                _hookNameCrewPlacement = SectFileParser.GetString(iSect, "Hook", "");
                // - ####  Hook_In  ####
                _hookInName = SectFileParser.GetString(iSect, "Hook_In", "");
                // - ####  Hook_Out  ####
                _hookOutName = SectFileParser.GetString(iSect, "Hook_Out", "");
                // - ####  AlignMode  ####
                string strValue = SectFileParser.GetString(iSect, "AlignMode", "");
                // AlignMode is compared with case: "VERTICAL" gives 2, "NORMAL" gives 1, and
                // anything else, including a lowercase spelling or a missing key, gives 0.
                if (strValue.Equals("VERTICAL"))
                    _alignMode = 2;
                else if (strValue.Equals("NORMAL"))
                    _alignMode = 1;
                else
                    _alignMode = 0;
                // - ####  OffsetMode  ####
                // 0 - NONE     1 - ANIM       2 - FORCE  3 - SECTOR
                strValue = SectFileParser.GetString(iSect, "OffsetMode", "none");
                // Unlike AlignMode, OffsetMode ignores case. The default "none" and any
                // unrecognized text match no branch, so _offsetMode keeps its prior value, 0 on a
                // new object.
                if (strValue.Equals("ANIM", System.StringComparison.InvariantCultureIgnoreCase))
                    _offsetMode = 1;
                else if (strValue.Equals("FORCE", System.StringComparison.InvariantCultureIgnoreCase))
                    _offsetMode = 2;
                else if (strValue.Equals("SECTOR", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    _offsetMode = 3;
                    // The sector bounds default to their current values, so a section without
                    // sectorMin keeps 0 on a fresh object.
                    _sectorMin = SectFileParser.GetFloat(iSect, "sectorMin", _sectorMin);
                    _sectorMax = SectFileParser.GetFloat(iSect, "sectorMax", _sectorMax);

                }
                // FreeCrew is read as text and is true only for "true" in any letter case; values
                // such as "1" or "yes" give false.
                _isInitialFreeCrew =
                    SectFileParser.GetString(iSect, "FreeCrew", "false").Equals(
                       "true", System.StringComparison.InvariantCultureIgnoreCase);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
