/*
 * Holds a unit's skill numbers plus its rank and level choices, and shows them in a property grid
 * with a fixed property order. The integer skills use -1 to mean "not set": setters clamp input
 * into -1..100, SaveToXml writes only values other than -1, and LoadFromXml reads missing elements
 * back as -1. Rank and Level are StringVariant objects whose choice lists come from
 * GetVariants_Rank and GetVariants_Level. Changes to them, like most setters, call SetModified,
 * which flags the owning unit's mission as modified. Clone copies the numbers and rebuilds the two
 * variants for the new owner.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using Editor;
using Editor.ComponentModel.Property;
using Editor.JavaClasses;
using Editor.Xml;

namespace MissionEditor.Objects
{
    /// <summary>
    /// Описывает особенности персонажа (навыки) - уровень опытности и т.п.
    /// </summary>
    [TypeConverter(typeof(Converter))]
    public class UnitSkills : IXmlObject
    {
        /// <summary>
        /// Преобразует в строки для отображения в свойствах
        /// </summary>
        internal class Converter : ExpandableObjectConverter
        {
            /// <summary>
            /// Returns the base property set reordered. PropertyDescriptorCollection.Sort(string[])
            /// puts the listed names first, in the given order, and follows them with the remaining
            /// properties in the collection's default order.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
                                                                       Attribute[] attributes)
            {
                var propCollection = base.GetProperties(context, value, attributes);

                // The order of this list is the order the grid shows matching properties in, so
                // reordering these names reorders the display.
                var pnames = new ArrayList();
                pnames.Add("LeadershipStore");
                pnames.Add("Leadership");
                pnames.Add("Driver");
                pnames.Add("Gunlayer");
                pnames.Add("Accuracy");
                pnames.Add("Scout");
                pnames.Add("Intelligence");
                pnames.Add("Experience");
                pnames.Add("ExperienceBattle");
                pnames.Add("Rank");
                pnames.Add("Level");

                return propCollection.Sort((string[]) pnames.ToArray(typeof (string)));
            }
        }


        /// <summary>
        /// The owner's Skills seed Rank and Level, and the owner's Mission is flagged on edits. It
        /// is set from whatever unit is passed to the constructor or to Clone.
        /// </summary>
        private MissionUnit _unit;
        private StringVariant _rank;
        private StringVariant _level;

        /// <summary>
        /// Every int skill starts at -1, the "not set" value that SaveToXml skips and LoadFromXml
        /// uses for absent elements.
        /// </summary>
        private int _leadership = -1;
        private int _driver = -1;
        private int _gunlayer = -1;
        private int _scout = -1;
        private int _accuracy = -1;
        private int _intelligence = -1;
        private int _experience = -1;
        private int _experienceBattle = -1;
        private int _experienceBonus = -1;
        private int _experiencePrevMission = -1;

        /// <summary>
        /// Binds this object to the unit and seeds Rank and Level from unit.Skills when it exists,
        /// otherwise from null.
        /// </summary>
        public UnitSkills(MissionUnit unit)
        {
            _Construct(unit);
        }

        /// <summary>
        /// The constructor and Clone share this method, so both end up with fresh StringVariant
        /// objects hooked to this instance's handler.
        /// </summary>
        private void _Construct(MissionUnit unit)
        {
            _unit = unit;

            // The starting value is read from unit.Skills. Under Clone that means the target
            // unit's existing skills, not the rank of the object being cloned.
            _rank = new StringVariant(unit.Skills != null ? unit.Skills.Rank.Value : null, GetVariants_Rank);
            // With this subscription, a change to the rank value marks the mission modified
            // through SetModified.
            _rank.ValueAfterChange += ValueAfterChange_MarkModified;
            _level = new StringVariant(unit.Skills != null ? unit.Skills.Level.Value : null, GetVariants_Level);
            _level.ValueAfterChange += ValueAfterChange_MarkModified;
        }

        /// <summary>
        /// MemberwiseClone copies every int field. _Construct then replaces the copied
        /// StringVariant references, so the clone does not share Rank or Level objects, or their
        /// handlers, with the source. Rank and level are taken from the given unit's Skills, not
        /// from this object.
        /// </summary>
        public UnitSkills Clone(MissionUnit unit)
        {
            var a = (UnitSkills) MemberwiseClone();
            a._Construct(unit);
            return a;
        }

        /// <summary>
        /// Опыт лидера
        /// </summary>
        public int Leadership
        {
            get { return _leadership; }
            set
            {
                // CheckValue runs first, so the stored value stays within -1..100. For example,
                // 250 stores 100 and -7 stores -1. The other skill setters follow the same
                // pattern.
                _leadership = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Опыт водителя
        /// </summary>
        public int Driver
        {
            get { return _driver; }
            set
            {
                _driver = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Опыт стрелка
        /// </summary>
        public int Gunlayer
        {
            get { return _gunlayer; }
            set
            {
                _gunlayer = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Опыт разведчика
        /// </summary>
        public int Scout
        {
            get { return _scout; }
            set
            {
                _scout = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Меткость
        /// </summary>
        public int Accuracy
        {
            get { return _accuracy; }
            set
            {
                _accuracy = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Интеллект
        /// </summary>
        public int Intelligence
        {
            get { return _intelligence; }
            set
            {
                _intelligence = CheckValue(value);
                SetModified();
            }
        }

        /// <summary>
        /// Общий опыт
        /// </summary>
        [Browsable(false)]
        public int Experience
        {
            get { return _experience; }
            // Unlike the skill setters, this stores the value as given, with no clamping and no
            // SetModified call. ExperienceBattle and ExperiencePrevMission behave the same way.
            set { _experience = value; }
        }

        /// <summary>
        /// Боевой опыт
        /// </summary>
        [Browsable(false)]
        public int ExperienceBattle
        {
            get { return _experienceBattle; }
            set { _experienceBattle = value; }
        }

        /// <summary>
        /// Опыт получаемый после выполнения задания
        /// </summary>
        public int ExperienceBonus
        {
            get { return _experienceBonus; }
            set
            {
                // Not clamped, but unlike the other experience fields it does mark the mission
                // modified.
                _experienceBonus = value;
                SetModified();
            }
        }

        /// <summary>
        /// Опыт, набранный в предыдущих миссиях
        /// </summary>
        [Browsable(false)]
        public int ExperiencePrevMission
        {
            get { return _experiencePrevMission; }
            set { _experiencePrevMission = value; }
        }

        /// <summary>
        /// Звание
        /// </summary>
        public StringVariant Rank
        {
            get { return _rank; }
            // A variant assigned here is stored as is. Only the variants built in _Construct are
            // subscribed to ValueAfterChange_MarkModified.
            set { _rank = value; }
        }

        /// <summary>
        /// Тип опыта (прирученный, рекрут ...)
        /// </summary>
        public StringVariant Level
        {
            get { return _level; }
            set { _level = value; }
        }

        /// <summary>
        /// Builds the rank choices from the rank set named by the unit's human part. It returns
        /// each Rank's _name from RanksIni, or an empty list when there is no human part or the set
        /// yields null.
        /// </summary>
        private IList GetVariants_Rank()
        {
            var lst = new ArrayList();

            var ach = _unit.Data.getPartList().getACHuman();
            if (ach != null)
            {
                string rankSet = ach.rankSet;
                var ranks = RanksIni.getRanks(rankSet);
                if (ranks != null)
                {
                    foreach (Rank r in ranks)
                    {
                        lst.Add(r._name);
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// Lists every level name except UNKNOWN.
        /// </summary>
        private IList GetVariants_Level()
        {
            var lst = new ArrayList();

            // Names come out in the order Enum.GetValues returns, which sorts by the enum's
            // underlying values.
            var v = Enum.GetValues(typeof (LevelTypes));
            foreach (LevelTypes o in v)
            {
                if (o != LevelTypes.UNKNOWN)
                {
                    lst.Add(LevelTypesParser.GetName(o));
                }
            }

            return lst;
        }

        /// <summary>
        /// Returns the level, then the rank, separated by a space. Null values concatenate as
        /// empty, so with neither set the result is a single space.
        /// </summary>
        public override string ToString()
        {
            var str = _level.Value + " " + _rank.Value;
            return str;
        }

        /// <summary>
        /// Shared handler for both variants. The new value is ignored because only the modified
        /// flag matters here.
        /// </summary>
        private void ValueAfterChange_MarkModified(StringVariant sender, string newValue)
        {
            SetModified();
        }

        /// <summary>
        /// Maps any negative value to -1 and anything above 100 to 100, and lets 0..100 through: -5
        /// gives -1, 101 gives 100, 42 stays 42.
        /// </summary>
        private int CheckValue(int skill)
        {
            if (skill < 0)
            {
                skill = -1;
            }

            if (skill > 100)
            {
                skill = 100;
            }

            return skill;
        }

        /// <summary>
        /// Does nothing when there is no owner or the owner has no mission.
        /// </summary>
        private void SetModified()
        {
            if ((_unit != null) && (_unit.Mission != null))
            {
                _unit.Mission.SetModified();
            }
        }

        #region Сохранение-чтение

        /// <summary>
        /// Ints equal to -1 are omitted, so an absent element means "not set". Rank and Level are
        /// appended every time.
        /// </summary>
        public void SaveToXml(XmlElement parentNode)
        {
            if (Leadership != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Leadership", Leadership);
            }
            if (Driver != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Driver", Driver);
            }
            if (Gunlayer != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Gunlayer", Gunlayer);
            }
            if (Scout != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Scout", Scout);
            }
            if (Accuracy != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Accuracy", Accuracy);
            }
            if (Intelligence != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Intelligence", Intelligence);
            }
            if (Experience != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "Experience", Experience);
            }
            if (ExperienceBattle != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "ExperienceBattle", ExperienceBattle);
            }
            if (ExperienceBonus != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "ExperienceBonus", ExperienceBonus);
            }
            if (ExperiencePrevMission != -1)
            {
                Editor.Xml.Xml.AppendNode(parentNode, "ExperiencePrevMission", ExperiencePrevMission);
            }

            Editor.Xml.Xml.AppendNode(parentNode, "Rank", Rank);
            Editor.Xml.Xml.AppendNode(parentNode, "Level", Level);
        }

        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so loaded values are not clamped to
        /// -1..100 and do not mark the mission modified. Any element missing from node comes back
        /// as -1.
        /// </summary>
        public void LoadFromXml(XmlElement node)
        {
            _leadership = Editor.Xml.Xml.GetValue(node, "Leadership", -1);
            _driver = Editor.Xml.Xml.GetValue(node, "Driver", -1);
            _gunlayer = Editor.Xml.Xml.GetValue(node, "Gunlayer", -1);
            _scout = Editor.Xml.Xml.GetValue(node, "Scout", -1);
            _accuracy = Editor.Xml.Xml.GetValue(node, "Accuracy", -1);
            _intelligence = Editor.Xml.Xml.GetValue(node, "Intelligence", -1);
            _experience = Editor.Xml.Xml.GetValue(node, "Experience", -1);
            _experienceBattle = Editor.Xml.Xml.GetValue(node, "ExperienceBattle", -1);
            _experienceBonus = Editor.Xml.Xml.GetValue(node, "ExperienceBonus", -1);
            _experiencePrevMission = Editor.Xml.Xml.GetValue(node, "ExperiencePrevMission", -1);

            // A missing Rank or Level element passes null to SetValue.
            Rank.SetValue(Editor.Xml.Xml.GetValue(node, "Rank", (string) null), false);
            Level.SetValue(Editor.Xml.Xml.GetValue(node, "Level", (string) null), false);
        }

        #endregion
    }
}
