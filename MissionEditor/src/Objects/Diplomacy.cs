/*
 * Holds two editor objects tied to a Mission. Diplomacy stores no relations itself. It reads the
 * DiplomacyConflicts and DiplomacyAlly elements into each army's Enemies and Allies lists, and
 * writes those lists back as space-separated army indices. CameraPoint describes a camera target
 * plus a height in one of three modes: a literal point, a named mission point or a named mission
 * rectangle. Its nested converters let the property grid parse it from text, show only the current
 * mode's properties and offer point and rectangle names as choices. Its setters, except Point,
 * mark the mission modified when a value changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;

using Editor;
using Editor.ComponentModel;
using Editor.Utils;
using Editor.Xml;
using Editor.Conditions;
using MissionEditor.Forms;

namespace MissionEditor.Objects
{
    /// <summary>
    /// DiplomacyEditor is the UITypeEditor used for this object, and ToString supplies the text
    /// shown in its place.
    /// </summary>
    [Editor(typeof(DiplomacyEditor), typeof(UITypeEditor))]
    public class Diplomacy : IXmlObject
    {
        readonly Mission _mission;
        public Diplomacy(Mission mission)
        {
            _mission = mission;
        }

        [Browsable(false)]
        public Mission Mission { get { return _mission; } }
 
        #region IXmlObject Members
        public void LoadFromXml(XmlElement nodeCommon)
        {
            XmlElement nodeDiplomacyConflicts = nodeCommon.GetXmlElement("DiplomacyConflicts");
            // Only children whose names start with Army are read, and the rest of the name must be
            // an army index.
            XmlNodeList svArmyNodes = nodeDiplomacyConflicts.GetChildElementsByCondition(new Editor.Xml.Xml.StartsWith("Army"));
            foreach (XmlNode svNode in svArmyNodes)
            {
                // Substring(4) drops the Army prefix, so Army3 gives index 3; a suffix that is not
                // a number gives -1 and the node is skipped.
                int armyIndex = StringParser.GetInt(svNode.Name.Substring(4), -1);
                if (armyIndex >= 0)
                {
                    MissionArmy army = _mission.Armies.GetArmy(armyIndex);

                    string sArray = svNode.InnerText;
                    // The inner text is a list of army indices; for example, 1 4 makes armies 1
                    // and 4 enemies of this army. Indices with no army, or a missing owner army,
                    // are skipped without error.
                    object[] array = StringParser.ObjectArrayFromString(typeof(int), sArray);

                    // Relations are added to the existing Enemies list without clearing it, and
                    // only in the direction written: the enemy army's own list is not touched.
                    foreach (int items in array)
                    {
                        MissionArmy enemyArmy = _mission.Armies.GetArmy(items);
                        if (army != null && enemyArmy != null)
                        {
                            army.Enemies.Add(enemyArmy);
                        }
                    }
                }
            }

            {
                // Same format as the conflicts section, but it fills Allies instead of Enemies.
                nodeDiplomacyConflicts = nodeCommon.GetXmlElement("DiplomacyAlly");
                svArmyNodes = nodeDiplomacyConflicts.GetChildElementsByCondition(new Editor.Xml.Xml.StartsWith("Army"));
                foreach (XmlNode svNode in svArmyNodes)
                {
                    int armyIndex = StringParser.GetInt(svNode.Name.Substring(4), -1);
                    if (armyIndex >= 0)
                    {
                        MissionArmy army = _mission.Armies.GetArmy(armyIndex);

                        string sArray = svNode.InnerText;
                        object[] array = StringParser.ObjectArrayFromString(typeof(int), sArray);

                        foreach (int item in array)
                        {
                            MissionArmy mateArmy = _mission.Armies.GetArmy(item);
                            if (army != null && mateArmy != null)
                            {
                                army.Allies.Add(mateArmy);
                            }
                        }
                    }
                }
            }
        }

        public void SaveToXml(XmlElement parentNode)
        {
            // Each army with at least one enemy gets a child named by army.Name, holding indices
            // that are each followed by a space, such as 1 4 with a trailing space. Armies with no
            // enemies get no child. Loading finds these children by the Army prefix and an index,
            // so the names must keep that form.
            XmlElement nodeDiplomacyConflicts = parentNode.CreateNode("DiplomacyConflicts");
            foreach (MissionArmy army in _mission.Armies)
            {
                ICollection svEnemies = army.Enemies;
                string svEnemiesStr = "";
                foreach (MissionArmy enemy in svEnemies)
                {
                    svEnemiesStr += String.Concat(enemy.Index.ToString(), " ");
                }
                if (svEnemiesStr.Length > 0)
                {
                    Xml.AppendNode(nodeDiplomacyConflicts, army.Name, svEnemiesStr);
                }
            }

            {
                // Allies are written the same way under DiplomacyAlly.
                XmlElement nodeDiplomacyAlly = parentNode.CreateNode("DiplomacyAlly");
                foreach (MissionArmy army in _mission.Armies)
                {
                    ICollection svAllies = army.Allies;
                    string svAlliesStr = "";
                    foreach (MissionArmy mateArmy in svAllies)
                    {
                        svAlliesStr += String.Concat(mateArmy.Index.ToString(), " ");
                    }
                    if (svAlliesStr.Length > 0)
                    {
                        Xml.AppendNode(nodeDiplomacyAlly, army.Name, svAlliesStr);
                    }
                }
            }
        }
        #endregion

        public override string  ToString()
        {
            return "Press ... to edit diplomacy";
        }
    }

    #region CameraPoint
    /// <summary>
    /// A camera target in one of three modes, each with a height. Only the reference that matches
    /// the mode is kept, because the Type setter clears the others.
    /// </summary>
    [TypeConverter(typeof(Converter))]
    public class CameraPoint
    {
        #region Converter

        public class Converter : ExpandableObjectConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// Text is applied to the CameraPoint obtained from the context, which is changed in
            /// place and returned rather than replaced by a new instance.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    CameraPoint pos = (CameraPoint)TypeDescriptorContext.GetValue(context, null);

                    string svVal = value as string;
                    // Split() with no arguments splits on whitespace, so two spaces in a row give
                    // an empty token and change the count. Counts other than 2 or 3 return the
                    // point unchanged.
                    string[] svSplit = svVal.Split();
                    // Three tokens are X, Y and height; for example, 10 20 5 gives Point (10, 20)
                    // and Height 5. Type is set first, which clears any named point or rectangle.
                    if (svSplit.Length == 3)
                    { //point3
                        pos.Type = eType.Point_H;
                        pos.Point = (PointF)(TypeDescriptor.GetConverter(typeof(PointF)).ConvertFromString(svSplit[0] + " " + svSplit[1]));
                        // short.Parse accepts whole numbers only, so a height such as 2.5 throws a
                        // FormatException.
                        pos.Height = short.Parse(svSplit[2]);
                    }

                    // Two tokens are a name and a height; the name is tried as a mission point
                    // first, then as a rectangle.
                    if (svSplit.Length == 2)
                    { //point2
                        Mission mission = pos.Mission;

                        MissionPoint missionPoint = mission.GetPointByName(svSplit[0]);
                        if (missionPoint != null)
                        { //point
                            // The point is stored before Type changes to NamedPoint_H, and the
                            // setter keeps it because it matches the new mode.
                            pos._missionPoint = missionPoint;
                            pos._rect = null;

                            pos.Type = eType.NamedPoint_H;
                        }
                        else
                        { //rect
                            pos._missionPoint = null;
                            // Rect goes through its setter, which marks the mission modified on
                            // change. If the name matches nothing, Rect ends up null and Type
                            // keeps its old mode.
                            pos.Rect = pos.Mission.GetRectByName(svSplit[0]);
                            if (pos.Rect != null)
                            {
                                pos.Type = eType.NamedRect_H;
                            }
                            else
                            {
                                pos.Rect = null;
                            }
                        }
                        // The height is parsed the same way as in the three-token case, after the
                        // name has been resolved.
                        pos.Height = short.Parse(svSplit[1]);
                    }
                    return pos;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Keeps only the current mode's position property: Point for Point_H, MissionPoint
                // for NamedPoint_H, Rect for NamedRect_H; Type and Height are never removed. Type,
                // MissionPoint, Rect and Height carry RefreshProperties.All, so the grid asks
                // again after they change and the list follows the mode.
                PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
                CameraPoint info = (CameraPoint)value;
                PropertyHelper helper = new PropertyHelper(props);
                if (info._type == eType.Point_H)
                {
                    helper.RemoveProperty("MissionPoint", true);
                    helper.RemoveProperty("Rect", true);
                    props = new PropertyDescriptorCollection(helper.Get());
                }
                else if (info._type == eType.NamedPoint_H)
                {
                    helper.RemoveProperty("Point", true);
                    helper.RemoveProperty("Rect", true);
                    props = new PropertyDescriptorCollection(helper.Get());
                }
                else if (info._type == eType.NamedRect_H)
                {
                    helper.RemoveProperty("Point", true);
                    helper.RemoveProperty("MissionPoint", true);
                    props = new PropertyDescriptorCollection(helper.Get());
                }
                // The listed names come first, in the order given.
                return props.Sort(new string[] { "Type", "Point", "MissionPoint", "Rect", "H" });
            }
        }
        #endregion
        public enum eType
        {
            Point_H,
            NamedPoint_H,
            NamedRect_H
        }
        eType _type = eType.Point_H;

        PointF _point = new PointF();
        MissionPoint _missionPoint;
        MissionRect _rect;

        /// <summary>
        /// The height applies in every mode.
        /// </summary>
        float _h;

        readonly Mission _mission;
        /// <summary>
        /// The mission must not be null, because the setters, the text parser and both name
        /// converters use it.
        /// </summary>
        public CameraPoint(Mission mission)
        {
            _mission = mission;
            _point = new PointF();
            _missionPoint = null;
            _rect = null;
        }
        [RefreshProperties(RefreshProperties.All)]
        public eType Type
        {
            get { return _type; }
            set
            {
                // Nothing happens when the mode is unchanged. Otherwise, references that do not
                // belong to the new mode are dropped; for example, switching from NamedRect_H to
                // Point_H clears the rectangle, so switching back needs a new choice.
                if (_type != value)
                {
                    _type = value;
                    if (_type != eType.NamedPoint_H)
                    {
                        _missionPoint = null;
                    }
                    if (_type != eType.NamedRect_H)
                    {
                        _rect = null;
                    }
                    _mission.SetModified();
                }
            }
        }

        public PointF Point
        {
            get { return _point; }
            set { _point = value; }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(NamedPointsConverter))]
        public MissionPoint MissionPoint
        {
            get { return _missionPoint; }
            set
            {
                if (_missionPoint != value)
                {
                    _missionPoint = value;
                    _mission.SetModified();
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(NamedRectsConverter))]
        public MissionRect Rect
        {
            get { return _rect; }
            set
            {
                if (_rect != value)
                {
                    _rect = value;
                    _mission.SetModified();
                }
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public float Height
        {
            get { return _h; }
            set { if (_h != value) { _h = value; _mission.SetModified(); } }
        }

        [Browsable(false)]
        public Mission Mission { get { return _mission; } }

        #region Readonly properties
        [Browsable(false)]
        public float X
        {
            get
            {
                // Resolves the position for the current mode: the literal point, the named point's
                // coordinates or the centre of the named rectangle. A named mode with no reference
                // gives 0.
                switch (_type)
                {
                    case eType.Point_H:
                        return _point.X;
                    case eType.NamedPoint_H:
                        if (_missionPoint != null)
                        {
                            return _missionPoint.X;
                        };
                        return 0.0f;
                    case eType.NamedRect_H:
                        if (_rect != null)
                        {
                            return _rect.CenterPointF.X;
                        }
                        return 0.0f;
                    default:
                        return 0.0f;
                }
            }
        }

        [Browsable(false)]
        public float Y
        {
            get
            {
                // Uses the same resolution as X, for the Y coordinate.
                switch (_type)
                {
                    case eType.Point_H:
                        return _point.Y;
                    case eType.NamedPoint_H:
                        if (_missionPoint != null)
                        {
                            return _missionPoint.Y;
                        }
                        return 0.0f;
                    case eType.NamedRect_H:
                        if (_rect != null)
                        {
                            return _rect.CenterPointF.Y;
                        }
                        return 0.0f;
                    default:
                        return 0.0f;
                }
            }
        }
        #endregion
        public bool IsNullReference()
        {
            // True only when a named mode has lost its reference or never got one; Point_H never
            // counts as a null reference.
            switch (_type)
            {
                case eType.NamedPoint_H:
                    return null == _missionPoint;
                case eType.NamedRect_H:
                    return null == _rect;
                default:
                    return false;
            }
        }

        public override string ToString()
        {
            // Example: NamedPoint_H with a point named Gate and height 15 gives Gate 15. A named
            // mode without a reference gives an empty name followed by a space and the height.
            string txt = "";
            switch (_type)
            {
                case eType.Point_H:
                    txt = _point.ToString();
                    break;
                case eType.NamedPoint_H:
                    txt = _missionPoint != null ? _missionPoint.Name : "";
                    break;
                case eType.NamedRect_H:
                    txt = _rect != null ? _rect.Name : "";
                    break;
            }
            txt += " " + Height.ToString();
            return txt;
        }

        #region Converters
        /// <summary>
        /// Offers the mission's point names as the only choices and maps a chosen name back to its
        /// MissionPoint; context.Instance must be a CameraPoint.
        /// </summary>
        class NamedPointsConverter : TypeConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                Mission mission = ((CameraPoint)context.Instance).Mission;

                ArrayList pointNames = new ArrayList();
                foreach (MissionPoint point in mission.Points)
                {
                    pointNames.Add(point.Name);
                }
                return new TypeConverter.StandardValuesCollection(pointNames);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {

                if (value is string)
                {
                    Mission mission = ((CameraPoint)context.Instance).Mission;

                    MissionPoint point = mission.GetPointByName((string)value);
                    if (point != null)
                    {
                        return point;
                    }
                    // An unknown name converts to null rather than throwing.
                    return null;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (value is MissionPoint)
                {
                    return ((MissionPoint)value).Name;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>
        /// Works like the point converter, but for rectangles, and its list leaves out the
        /// mission's Territory rectangle.
        /// </summary>
        class NamedRectsConverter : TypeConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                Mission mission = ((CameraPoint)context.Instance).Mission;

                ArrayList rectNames = new ArrayList();
                foreach (MissionRect rect in mission.Rects)
                {
                    // Territory is compared by reference, through each rectangle's own Mission.
                    if (rect != rect.Mission.Territory)
                    {
                        rectNames.Add(rect.Name);
                    }
                }
                return new StandardValuesCollection(rectNames);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {

                if (value is string)
                {
                    Mission mission = ((CameraPoint)context.Instance).Mission;

                    MissionRect rect = mission.GetRectByName((string)value);
                    if (rect != null)
                    {
                        return rect;
                    }
                    // An unknown name converts to null rather than throwing.
                    return null;
                }
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (value is MissionRect)
                {
                    return ((MissionRect)value).Name;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
        #endregion
    }
    #endregion
}
