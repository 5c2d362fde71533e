namespace Editor.JavaClasses
{
    using System.Collections;

    public class DieEffectsPresetPRESET
    {
        public string _name;
        public string[] _hookNames;
        public bool _vertical;
        public IList EffectVarieties;

        /// <summary>
        /// Starts with an empty list, so varieties can be added without a null check.
        /// </summary>
        public DieEffectsPresetPRESET()
        {
            EffectVarieties = new ArrayList();
        }
    }
}
