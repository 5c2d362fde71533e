/*
 * Holds one die-effect variety: a sound preset name, a probability, a min-max timeout, and a list
 * of effect names that starts empty.
 */
namespace Editor.JavaClasses
{
    using System.Collections;

    public class DieEffectsPresetVARIETY
    {
        public string _sndPresetName;
        public float _probability;
        public float _timeoutMin;
        public float _timeoutMax;
        public IList _effectNames;

        public DieEffectsPresetVARIETY()
        {
            _effectNames = new ArrayList();
        }
    }
}
