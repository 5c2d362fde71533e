/*
 * Holds a named weather preset and a display name that is looked up lazily. The constructor stores
 * only the name, so every lighting, fog, water, cloud, sky, bloom, tonemap and dropping field
 * keeps its default of zero, false or null. On its first read, LocName builds a string item from
 * the key "weather." plus the name, passing the raw name as the second argument, and then caches
 * it.
 */
namespace Editor.JavaClasses
{
    public class WeatherPreset
    {
        private Localization.StringItem _locName;
        private string _name;
        private float _KMOA;
        private float _KAP;
        private float[] _fog;
        private int[] _fogRGB;
        private int[] _ambient;
        private int[] _diffuse;
        private int[] _specular;
        private float _diffuseMultiplier;
        private float _clampLow;
        private float _clampHigh;
        private bool _drawShadows;
        private float[] _waterReflectiveColor;
        private float[] _waterSpecularColor;
        private float[] _waterDiffuseColor;
        private float[] _waterAmbientColor;
        private float[] _waterDeepColor;
        private bool _drawClouds;
        private float _cloudsHeight;
        private float _cloudsHeightRange;
        private int[] _cloudColorAmbient;
        private int[] _cloudColorDiffuse;
        private int _cloudsCount;
        private float[] _cloudsScale;
        private float _cloudsHeightCurvature;
        private float _cloudsBeginningOfTranspGradient;
        private float _cloudsEndOfTranspGradient;
        private int[] _sunPos;
        private string _skyCube;
        private float _skyCubeRotationAngle;
        private string _highClouds;
        private string _highCloudsNoise;
        private float _bloomThreshold;
        private float _bloomDeviation;
        private float _bloomMultiplier;
        private float _bloomOpacity;
        private float _tonemapWhitePoint;
        private float _tonemapMiddleGray;
        private float _tonemapEyeLimitDark;
        private float _tonemapEyeLimitLight;
        private float _bloomDesaturation;
        private string _lensFlaresPreset;
        private float _skyMultiplier;
        private float _cloudsMultiplier;
        private float[] _stLeafLightScale;
        private float[] _stBillboardLightScale;
        private WeatherDroppingType _droppingType;
        private int[] _dropColor;

        /// <summary>
        /// Only the name is kept. For example, a preset named "clear" has Name "clear" and, on its
        /// first LocName read, asks the table for the key "weather.clear".
        /// </summary>
        public WeatherPreset(string name, SectFile.ISection iSect)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }

        public string LocName
        {
            get
            {
                // The item is created once and cached in _locName, so later reads return its
                // current Value without calling CreateStringItem again.
                if (_locName == null)
                    _locName = Localization.Localized.Table.CreateStringItem("weather." + _name, _name, false);
                return _locName.Value;
            }
        }
    }
}
