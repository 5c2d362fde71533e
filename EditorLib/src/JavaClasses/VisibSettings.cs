/*
 * Holds visibility and hearing settings for units in one shared object, along with integer codes
 * for unit postures and their display names. Callers reach the object through Instance, which
 * builds it on first use and runs Load from the constructor. Later calls to Instance return that
 * same object.
 */
namespace Editor.JavaClasses
{
    public class VisibSettings
    {
        /// <summary>
        /// UNKNOWN lies outside 0 to STATE_NUM-1, so it has no name in UnitStates, and indexing the
        /// array with it throws IndexOutOfRangeException.
        /// </summary>
        public const int UNKNOWN = (-1);
        public const int LAY = (0);
        public const int CRAWL = (1);
        public const int KNEE = (2);
        public const int CROUCHED = (3);
        public const int SHORT_RUSH = (4);
        public const int STAY = (5);
        public const int WALK = (6);
        public const int RUN = (7);
        public const int TRENCH = (8);
        /// <summary>
        /// STATE_NUM counts the codes LAY through TRENCH and equals the length of UnitStates.
        /// </summary>
        public const int STATE_NUM = (9);

        /// <summary>
        /// Names are stored in code order, so a code indexes its own name directly:
        /// UnitStates[RUN], which is UnitStates[7], gives "Run".
        /// </summary>
        public static readonly string[] UnitStates = { "Lay", "Crawl", "Knee", "Crouched", "ShortRush", "Stay", "Walk", "Run", "Trench" };

        private float _KAimInvisible;
        private float _KAimAlmostInvisible;
        private float _KAimForPlane;
        private float _KMinSkillGunlayer;
        private float _KMinSkillAccuracy;
        private float _KMinSkillGunlayerDif;
        private float _KMinSkillAccuracyDif;
        private float _KAtmo;
        private float _KHumanMinSector;
        private float _KHumanMaxSector;
        private float _KHumanBinocularSector;
        private float _KHumanBinocularMagnification;
        private float _KMOAUnitStay;
        private float _KMOAUnitMoveSlow;
        private float _KMOAUnitMoveFast;
        private float _KMOAUnitMoveSlowThreshold;
        private float _KMOAUnitMoveFastThreshold;
        private float _KMOSUnitStay;
        private float _KMOSUnitMoveSlow;
        private float _KMOSUnitMoveFast;
        private float _KMOSUnitMoveSlowThreshold;
        private float _KMOSUnitMoveFastThreshold;

        private float _IgnoreDistForestMin;
        private float _IgnoreDistForestGain;

        private float _IgnoreDistGrassMin;
        private float _IgnoreDistGrassGain;

        private float _IgnoreDistSmokeMin;
        private float _IgnoreDistSmokeGain;
        private int _KHintPeacefulSoundTime;  // msec
        private int _KHintVisibleTime;        // msec

        private float _heardRangeCrawlHuman;
        private float _heardRangeSneakHuman;   
        private float _heardRangeWalkHuman;    
        private float _heardRangeRunHuman;

        /// <summary>
        /// The instance is created on the first read, and every later read returns that same
        /// object.
        /// </summary>
        public static VisibSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VisibSettings();
                }
                return _instance;
            }
        }

        private static VisibSettings _instance = null;


        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain an object.
        /// </summary>
        private VisibSettings()
        {
            Load();
        }

        public void Load()
        {
        }
    }
}
