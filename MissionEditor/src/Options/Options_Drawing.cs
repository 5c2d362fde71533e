/*
 * Gathers the editor's drawing settings into one OptionsData section: colors, marker sizes, line
 * styles, the isoline step and antialiasing. The constructor asks the base class for each option
 * by a key and a starting value, then keeps the returned option objects in readonly fields. Public
 * properties turn those objects into plain Color, int, float, double or bool values by reading
 * them on every access, so callers get the option's current value rather than one captured at
 * construction. A few internal properties hand out the option objects themselves for code that
 * needs more than the value.
 */
using System.Drawing;
using Editor.Configuration;

namespace MissionEditor.Options
{
    public class Options_Drawing : OptionsData
    {
        /// <summary>
        /// Four general colors, all created with alpha 127, so each is roughly half transparent
        /// over whatever is drawn beneath it.
        /// </summary>
        private readonly ColorOption _color1;
        private readonly ColorOption _color2;
        private readonly ColorOption _color3;
        private readonly ColorOption _color4;

        /// <summary>
        /// Isoline color and its background color, which start as white and black.
        /// </summary>
        private readonly ColorOption _colorIsoline;
        private readonly ColorOption _colorIsolineBck;

        /// <summary>
        /// Tree, bush and fir colors start at alpha 204, which is 80% opaque (204 / 255 = 0.8).
        /// </summary>
        private readonly ColorOption _colorTree;
        private readonly ColorOption _colorBush;
        private readonly ColorOption _colorFir;

        private readonly ColorOption _colorRect;
        private readonly ColorOption _colorQuadrilateral;

        /// <summary>
        /// This block and the next four each hold one field per scheme: Winter, Spring, Summer,
        /// Autumn and Ground. The same five names appear in the SchemeAvgColor fields below. Adding
        /// a scheme therefore means a new field, constructor line and property in every one of
        /// these groups.
        /// </summary>
        private readonly ColorOption _colorRectForWinter;
        private readonly ColorOption _colorRectForSpring;
        private readonly ColorOption _colorRectForSummer;
        private readonly ColorOption _colorRectForAutumn;
        private readonly ColorOption _colorRectForGround;

        private readonly ColorOption _colorSelectionRectForWinter;
        private readonly ColorOption _colorSelectionRectForSpring;
        private readonly ColorOption _colorSelectionRectForSummer;
        private readonly ColorOption _colorSelectionRectForAutumn;
        private readonly ColorOption _colorSelectionRectForGround;

        private readonly ColorOption _colorQuadrilateralForWinter;
        private readonly ColorOption _colorQuadrilateralForSpring;
        private readonly ColorOption _colorQuadrilateralForSummer;
        private readonly ColorOption _colorQuadrilateralForAutumn;
        private readonly ColorOption _colorQuadrilateralForGround;

        private readonly ColorOption _colorSelectionQuadrilateralForWinter;
        private readonly ColorOption _colorSelectionQuadrilateralForSpring;
        private readonly ColorOption _colorSelectionQuadrilateralForSummer;
        private readonly ColorOption _colorSelectionQuadrilateralForAutumn;
        private readonly ColorOption _colorSelectionQuadrilateralForGround;

        private readonly ColorOption _colorSelectedMGIconForWinter;
        private readonly ColorOption _colorSelectedMGIconForSpring;
        private readonly ColorOption _colorSelectedMGIconForSummer;
        private readonly ColorOption _colorSelectedMGIconForAutumn;
        private readonly ColorOption _colorSelectedMGIconForGround;

        /// <summary>
        /// Settings for MP places: selected and normal background colors, a border color, and three
        /// int sizes for the position marker, target marker and arrow width.
        /// </summary>
        private readonly ColorOption _colorSelectedMPPlaceBck;
        private readonly ColorOption _colorNormalMPPlaceBck;
        private readonly ColorOption _colorMPPlaceBorder;
        private readonly IntOption _sizeMPPlacePos;
        private readonly IntOption _sizeMPPlaceTarget;
        private readonly IntOption _widthMPPlaceArrow;

        private readonly ColorOption _colorPoint;

        /// <summary>
        /// Rectangle line style as an int pattern with a double scale and width. The territory trio
        /// below has the same shape.
        /// </summary>
        private readonly IntOption _rectLinePattern;
        private readonly DoubleOption _rectLinePatternScale;
        private readonly DoubleOption _rectLineWidth;

        private readonly IntOption _territoryLinePattern;
        private readonly DoubleOption _territoryLinePatternScale;
        private readonly DoubleOption _territoryLineWidth;

        /// <summary>
        /// The isoline step, the sleeping-group color and the antialiasing flag are the only fields
        /// here with matching internal accessors besides Color1 through Color4.
        /// </summary>
        private readonly DoubleOption _isolineStep;
        private readonly ColorOption _colorSleepingGroup;
        private readonly BoolOption _antialiasing;

        private readonly ColorOption _groupRegionColor;

        private readonly ColorOption _staticsColorBorder;

        /// <summary>
        /// Per-scheme average colors, created with the three-argument form and therefore fully
        /// opaque.
        /// </summary>
        private readonly ColorOption _winterSchemeAvgColor;
        private readonly ColorOption _springSchemeAvgColor;
        private readonly ColorOption _summerSchemeAvgColor;
        private readonly ColorOption _autumnSchemeAvgColor;
        private readonly ColorOption _groundSchemeAvgColor;

        /// <summary>
        /// Each Get*Option call passes a key and a starting value to the base, which was built with
        /// parent and prefix. The key is what the base uses to identify the option, so editing a
        /// key string changes which option a field is bound to. Field order in this constructor has
        /// no effect on the others, since each call is independent.
        /// </summary>
        public Options_Drawing(OptionsData parent, string prefix) : base(parent, prefix)
        {
            // Four-argument Color.FromArgb takes alpha first. The three-argument form used further
            // down yields alpha 255, that is, fully opaque.
            _color1 = GetColorOption("MGColor1", Color.FromArgb(127, 0, 0, 255));
            _color2 = GetColorOption("MGColor2", Color.FromArgb(127, 255, 255, 255));
            _color3 = GetColorOption("MGColor3", Color.FromArgb(127, 255, 127, 127));
            _color4 = GetColorOption("MGColor4", Color.FromArgb(127, 255, 0, 0));

            // The five scheme average colors start opaque, each with its own value, and are read
            // back through the SchemeAvgColor properties.
            _winterSchemeAvgColor = GetColorOption("MGWinterSchemeAvgColor", Color.FromArgb(224, 229, 230));
            _springSchemeAvgColor = GetColorOption("MGSpringSchemeAvgColor", Color.FromArgb(109,127,65));
            _summerSchemeAvgColor = GetColorOption("MGSummerSchemeAvgColor", Color.FromArgb(165, 129, 80));
            _autumnSchemeAvgColor = GetColorOption("MGAutumnSchemeAvgColor", Color.FromArgb(166, 112, 48));
            _groundSchemeAvgColor = GetColorOption("MGGroundSchemeAvgColor", Color.FromArgb(69, 56, 41));

            _colorIsoline = GetColorOption("MGColorIsoline", Color.White);
            _colorIsolineBck = GetColorOption("MGColorIsolineBck", Color.Black);

            // Tree, bush and fir share one alpha, so changing the transparency of one does not
            // affect the others.
            _colorTree = GetColorOption("MGColorTree", Color.FromArgb(204,128,128,0));
            _colorBush = GetColorOption("MGColorBush", Color.FromArgb(204, 50, 205, 50));
            _colorFir = GetColorOption("MGColorFir", Color.FromArgb(204, 144, 238, 144));

            _colorRect = GetColorOption("ColorRect", Color.Yellow);
            _colorQuadrilateral = GetColorOption("ColorRect", Color.Yellow);

            // Winter starts with a value different from the one the other four schemes share. The
            // same Winter-versus-rest split recurs in the quadrilateral block.
            _colorRectForWinter = GetColorOption("MGColorRectForWinter", Color.FromArgb(255, 0, 0));
            _colorRectForSpring = GetColorOption("MGColorRectForSpring", Color.FromArgb(255, 210, 0));
            _colorRectForSummer = GetColorOption("MGColorRectForSummer", Color.FromArgb(255, 210, 0));
            _colorRectForAutumn = GetColorOption("MGColorRectForAutumn", Color.FromArgb(255, 210, 0));
            _colorRectForGround = GetColorOption("MGColorRectForGround", Color.FromArgb(255, 210, 0));

            // Selection rectangles start black for Winter and white for the other four schemes.
            // The selection quadrilateral block below repeats this.
            _colorSelectionRectForWinter = GetColorOption("MGColorSelectionRectForWinter", Color.FromArgb(0, 0, 0));
            _colorSelectionRectForSpring = GetColorOption("MGColorSelectionRectForSpring", Color.FromArgb(255, 255, 255));
            _colorSelectionRectForSummer = GetColorOption("MGColorSelectionRectForSummer", Color.FromArgb(255, 255, 255));
            _colorSelectionRectForAutumn = GetColorOption("MGColorSelectionRectForAutumn", Color.FromArgb(255, 255, 255));
            _colorSelectionRectForGround = GetColorOption("MGColorSelectionRectForGround", Color.FromArgb(255, 255, 255));

            _colorQuadrilateralForWinter = GetColorOption("MGColorQuadrilateralForWinter", Color.FromArgb(255, 0, 0));
            _colorQuadrilateralForSpring = GetColorOption("MGColorQuadrilateralForSpring", Color.FromArgb(255, 210, 0));
            _colorQuadrilateralForSummer = GetColorOption("MGColorQuadrilateralForSummer", Color.FromArgb(255, 210, 0));
            _colorQuadrilateralForAutumn = GetColorOption("MGColorQuadrilateralForAutumn", Color.FromArgb(255, 210, 0));
            _colorQuadrilateralForGround = GetColorOption("MGColorQuadrilateralForGround", Color.FromArgb(255, 210, 0));

            _colorSelectionQuadrilateralForWinter = GetColorOption("MGColorSelectionQuadrilateralForWinter", Color.FromArgb(0, 0, 0));
            _colorSelectionQuadrilateralForSpring = GetColorOption("MGColorSelectionQuadrilateralForSpring", Color.FromArgb(255, 255, 255));
            _colorSelectionQuadrilateralForSummer = GetColorOption("MGColorSelectionQuadrilateralForSummer", Color.FromArgb(255, 255, 255));
            _colorSelectionQuadrilateralForAutumn = GetColorOption("MGColorSelectionQuadrilateralForAutumn", Color.FromArgb(255, 255, 255));
            _colorSelectionQuadrilateralForGround = GetColorOption("MGColorSelectionQuadrilateralForGround", Color.FromArgb(255, 255, 255));

            // All five selected-icon colors start identical. Separate keys let each scheme's color
            // be changed on its own.
            _colorSelectedMGIconForWinter = GetColorOption("MGColorSelectedMGIconForWinter", Color.FromArgb(255, 210, 0));
            _colorSelectedMGIconForSpring = GetColorOption("MGColorSelectedMGIconForSpring", Color.FromArgb(255, 210, 0));
            _colorSelectedMGIconForSummer = GetColorOption("MGColorSelectedMGIconForSummer", Color.FromArgb(255, 210, 0));
            _colorSelectedMGIconForAutumn = GetColorOption("MGColorSelectedMGIconForAutumn", Color.FromArgb(255, 210, 0));
            _colorSelectedMGIconForGround = GetColorOption("MGColorSelectedMGIconForGround", Color.FromArgb(255, 210, 0));

            // Opaque grays for the MP place backgrounds and border. The selected background starts
            // lighter than the normal one, since 200 is greater than 110 in every channel.
            _colorSelectedMPPlaceBck = GetColorOption("MGColorSelectedMPPlaceBck", Color.FromArgb(200, 200, 200));
            _colorNormalMPPlaceBck = GetColorOption("MGColorNormalMPPlaceBck", Color.FromArgb(110, 110, 110));
            _colorMPPlaceBorder = GetColorOption("MGColorMPPlaceBorder", Color.FromArgb(64, 64, 64));
            // Stored and returned as plain ints. The getters pass them through without scaling.
            _sizeMPPlacePos = GetIntOption("MGSizeMPPlacePos", 10);
            _sizeMPPlaceTarget = GetIntOption("MGSizeMPPlaceTarget", 4);
            _widthMPPlaceArrow = GetIntOption("MGWidthMPPlaceArrow", 3);

            _colorPoint = GetColorOption("ColorPoint", Color.Orange);

            // Both line patterns are plain ints that RectLinePattern and TerritoryLinePattern
            // return unchanged. Scale and width start at 2 for both line kinds.
            _rectLinePattern = GetIntOption("MGRectLinePattern", 0xFFFFF);
            _rectLinePatternScale = GetDoubleOption("MGRectLinePatternScale", 2);
            _rectLineWidth = GetDoubleOption("MGRectLineWidth", 2);

            _territoryLinePattern = GetIntOption("MGTerritoryLinePattern", 0xFF);
            _territoryLinePatternScale = GetDoubleOption("MGTerritoryLinePatternScale", 2);
            _territoryLineWidth = GetDoubleOption("MGTerritoryLineWidth", 2);

            // Stored as a double. It is exposed both as a value through IsolineStep and as the
            // option object through option_IsolineStep.
            _isolineStep = GetDoubleOption("MGIsolineStep", 10);
            // SystemColors.GrayText follows the system color scheme rather than a fixed RGB value.
            _colorSleepingGroup = GetColorOption("ColorSleepingGroup", SystemColors.GrayText);
            _antialiasing = GetBoolOption("Antialiasing", true);

            // Color.BlueViolet is a named, fully opaque color.
            _groupRegionColor = GetColorOption("GroupRegionColor", Color.BlueViolet);

            // Black at alpha 204, the same 80% opacity as the vegetation colors.
            _staticsColorBorder = GetColorOption("MGStaticsColorBorder", Color.FromArgb(204, 0, 0, 0));
        }

        /// <summary>
        /// Returns the ColorOption object itself instead of its Color. Only Color1 through Color4,
        /// IsolineStep and Antialiasing have such accessors.
        /// </summary>
        internal ColorOption Option_Color1
        {
            get { return _color1; }
        }

        /// <summary>
        /// Reads _color1.Color on each access, so the value is never cached in this class. All the
        /// Color properties below work the same way.
        /// </summary>
        public Color Color1
        {
            get { return _color1.Color; }
        }

        internal ColorOption option_Color2
        {
            get { return _color2; }
        }

        public Color Color2
        {
            get { return _color2.Color; }
        }

        internal ColorOption option_Color3
        {
            get { return _color3; }
        }

        public Color Color3
        {
            get { return _color3.Color; }
        }

        internal ColorOption option_Color4
        {
            get { return _color4; }
        }

        public Color Color4
        {
            get { return _color4.Color; }
        }

        public Color ColorIsoline
        {
            get { return _colorIsoline.Color; }
        }

        public Color ColorIsolineBck
        {
            get { return _colorIsolineBck.Color; }
        }

        public Color ColorTree
        {
            get { return _colorTree.Color; }
        }

        public Color ColorBush
        {
            get { return _colorBush.Color; }
        }

        public Color ColorFir
        {
            get { return _colorFir.Color; }
        }

        public Color ColorRect
        {
            get { return _colorRect.Color; }
        }

        public Color ColorQuadrilateral
        {
            get { return _colorQuadrilateral.Color; }
        }

        /// <summary>
        /// The ForWinter through ForGround properties map one to one onto the scheme fields.
        /// Callers pick the property matching the active scheme themselves.
        /// </summary>
        public Color ColorRectForWinter
        {
            get { return _colorRectForWinter.Color; }
        }

        public Color ColorRectForSpring
        {
            get { return _colorRectForSpring.Color; }
        }

        public Color ColorRectForSummer
        {
            get { return _colorRectForSummer.Color; }
        }

        public Color ColorRectForAutumn
        {
            get { return _colorRectForAutumn.Color; }
        }

        public Color ColorRectForGround
        {
            get { return _colorRectForGround.Color; }
        }

        public Color ColorQuadrilateralForWinter
        {
            get { return _colorQuadrilateralForWinter.Color; }
        }

        public Color ColorQuadrilateralForSpring
        {
            get { return _colorQuadrilateralForSpring.Color; }
        }

        public Color ColorQuadrilateralForSummer
        {
            get { return _colorQuadrilateralForSummer.Color; }
        }

        public Color ColorQuadrilateralForAutumn
        {
            get { return _colorQuadrilateralForAutumn.Color; }
        }

        public Color ColorQuadrilateralForGround
        {
            get { return _colorQuadrilateralForGround.Color; }
        }

        public Color ColorSelectionRectForWinter
        {
            get { return _colorSelectionRectForWinter.Color; }
        }

        public Color ColorSelectionRectForSpring
        {
            get { return _colorSelectionRectForSpring.Color; }
        }

        public Color ColorSelectionRectForSummer
        {
            get { return _colorSelectionRectForSummer.Color; }
        }

        public Color ColorSelectionRectForAutumn
        {
            get { return _colorSelectionRectForAutumn.Color; }
        }

        public Color ColorSelectionRectForGround
        {
            get { return _colorSelectionRectForGround.Color; }
        }

        public Color ColorSelectionQuadrilateralForWinter
        {
            get { return _colorSelectionQuadrilateralForWinter.Color; }
        }

        public Color ColorSelectionQuadrilateralForSpring
        {
            get { return _colorSelectionQuadrilateralForSpring.Color; }
        }

        public Color ColorSelectionQuadrilateralForSummer
        {
            get { return _colorSelectionQuadrilateralForSummer.Color; }
        }

        public Color ColorSelectionQuadrilateralForAutumn
        {
            get { return _colorSelectionQuadrilateralForAutumn.Color; }
        }

        public Color ColorSelectionQuadrilateralForGround
        {
            get { return _colorSelectionQuadrilateralForGround.Color; }
        }

        public Color ColorSelectedMGIconForWinter
        {
            get { return _colorSelectedMGIconForWinter.Color; }
        }

        public Color ColorSelectedMGIconForSpring
        {
            get { return _colorSelectedMGIconForSpring.Color; }
        }

        public Color ColorSelectedMGIconForSummer
        {
            get { return _colorSelectedMGIconForSummer.Color; }
        }

        public Color ColorSelectedMGIconForAutumn
        {
            get { return _colorSelectedMGIconForAutumn.Color; }
        }

        public Color ColorSelectedMGIconForGround
        {
            get { return _colorSelectedMGIconForGround.Color; }
        }

        public Color ColorSelectedMPPlaceBck
        {
            get { return _colorSelectedMPPlaceBck.Color; }
        }

        public Color ColorNormalMPPlaceBck
        {
            get { return _colorNormalMPPlaceBck.Color; }
        }

        public Color ColorMPPlaceBorder
        {
            get { return _colorMPPlaceBorder.Color; }
        }

        /// <summary>
        /// Returned as stored, with no conversion, like the other two MP place sizes.
        /// </summary>
        public int SizeMPPlacePos
        {
            get { return _sizeMPPlacePos.Value; }
        }

        public int SizeMPPlaceTarget
        {
            get { return _sizeMPPlaceTarget.Value; }
        }

        public int WidthMPPlaceArrow
        {
            get { return _widthMPPlaceArrow.Value; }
        }

        public Color ColorPoint
        {
            get { return _colorPoint.Color; }
        }

        /// <summary>
        /// The pattern is passed on as the raw int, with no interpretation in this class.
        /// </summary>
        public int RectLinePattern
        {
            get { return _rectLinePattern.Value; }
        }

        /// <summary>
        /// The double option is narrowed to float on each read. The starting value 2 becomes 2f
        /// exactly, but a double with no exact float form loses precision. Line width and the
        /// territory values are narrowed the same way.
        /// </summary>
        public float RectLinePatternScale
        {
            get { return (float) _rectLinePatternScale.Value; }
        }

        public float RectLineWidth
        {
            get { return (float) _rectLineWidth.Value; }
        }

        public int TerritoryLinePattern
        {
            get { return _territoryLinePattern.Value; }
        }

        public float TerritoryLinePatternScale
        {
            get { return (float) _territoryLinePatternScale.Value; }
        }

        public float TerritoryLineWidth
        {
            get { return (float) _territoryLineWidth.Value; }
        }

        public Color WinterSchemeAvgColor
        {
            get { return _winterSchemeAvgColor.Color; }
        }

        public Color SpringSchemeAvgColor
        {
            get { return _springSchemeAvgColor.Color; }
        }

        public Color SummerSchemeAvgColor
        {
            get { return _summerSchemeAvgColor.Color; }
        }

        public Color AutumnSchemeAvgColor
        {
            get { return _autumnSchemeAvgColor.Color; }
        }

        public Color GroundSchemeAvgColor
        {
            get { return _groundSchemeAvgColor.Color; }
        }

        internal DoubleOption option_IsolineStep
        {
            get { return _isolineStep; }
        }

        /// <summary>
        /// Returned as a double without narrowing, unlike the line scale and width properties.
        /// </summary>
        public double IsolineStep
        {
            get { return _isolineStep.Value; }
        }

        public Color ColorSleepingGroup
        {
            get { return _colorSleepingGroup.Color; }
        }

        internal BoolOption option_Antialiasing
        {
            get { return _antialiasing; }
        }

        /// <summary>
        /// Reads the bool option's current Value each time. option_Antialiasing above exposes the
        /// same option object.
        /// </summary>
        public bool Antialiasing
        {
            get { return _antialiasing.Value; }
        }

        public Color GroupRegionColor
        {
            get { return _groupRegionColor.Color; }
        }

        public Color StaticsColorBorder
        {
            get { return _staticsColorBorder.Color; }
        }
    }
}
