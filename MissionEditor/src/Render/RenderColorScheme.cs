/*
 * Chooses one of five seasonal drawing palettes by finding which configured average color lies
 * nearest to a given color. It then serves the matching rectangle, quadrilateral, selection and
 * icon colors from the drawing options. Calc is the only code that changes the stored scheme, and
 * Summer is used until it runs. Each color property reads the current options on every call and
 * switches on the stored scheme.
 */
using System;
using System.Drawing;
using MissionEditor.Options;

namespace MissionEditor.Render
{
    public class RenderColorScheme
    {
        #region -= ColorScheme =-
        /// <summary>
        /// Member order must match the order of _colors, because Calc casts an array index straight
        /// to this enum. Count is not a scheme and has no entry in _colors.
        /// </summary>
        private enum ColorScheme
        {
            Winter,
            Spring,
            Summer,
            Autumn,
            Ground,

            Count
        }
        #endregion -= ColorScheme =-

        private ColorScheme _colorScheme = ColorScheme.Summer;

        #region -= Color Machinery =-
        internal void Calc(Color avgColor)
        {
            // Starting at Int32.MaxValue makes the first candidate win, since no squared RGB
            // distance exceeds 3 × 255² = 195075. With five entries, minIndex always ends between
            // 0 and 4.
            int minDist = Int32.MaxValue;
            int minIndex = -1;

            for (int colorIndex = 0, endColorIndex = _colors.Length; colorIndex < endColorIndex; colorIndex++)
            {
                Color color = _colors[colorIndex];
                int distSqr = DistSqr(color, avgColor);
                // Strict comparison keeps the earlier scheme on a tie. Example: for avgColor
                // (10,20,30), a candidate (13,24,30) scores 9 + 16 + 0 = 25.
                if (distSqr < minDist)
                {
                    minDist = distSqr;
                    minIndex = colorIndex;
                }
            }

            _colorScheme = (ColorScheme)minIndex;
        }

        /// <summary>
        /// Static initializer: the array is built once when the type is initialized, so it holds
        /// the option values read at that moment. The color properties below read the options
        /// afresh on each call.
        /// </summary>
        private static readonly Color[] _colors = new Color[] 
        {
            MissionEditorPlugin.Options.Drawing.WinterSchemeAvgColor,
            MissionEditorPlugin.Options.Drawing.SpringSchemeAvgColor,
            MissionEditorPlugin.Options.Drawing.SummerSchemeAvgColor,
            MissionEditorPlugin.Options.Drawing.AutumnSchemeAvgColor,
            MissionEditorPlugin.Options.Drawing.GroundSchemeAvgColor,
        };

        /// <summary>
        /// Squared Euclidean distance over R, G and B only; alpha is ignored. Channel differences
        /// lie in −255..255, so the sum fits easily in an int, and no square root is needed to
        /// compare distances.
        /// </summary>
        private static int DistSqr(Color color1, Color color2)
        {
            int rDiff = color1.R - color2.R;
            int gDiff = color1.G - color2.G;
            int bDiff = color1.B - color2.B;
            return rDiff * rDiff + gDiff * gDiff + bDiff * bDiff;
        }

        public Color ColorRect
        {
            get 
            {
                Options.Options_Drawing drawOptions = MissionEditorPlugin.Options.Drawing;

                switch (_colorScheme)
                {
                    case ColorScheme.Winter: return drawOptions.ColorRectForWinter;
                    case ColorScheme.Spring: return drawOptions.ColorRectForSpring;
                    case ColorScheme.Summer: return drawOptions.ColorRectForSummer;
                    case ColorScheme.Autumn: return drawOptions.ColorRectForAutumn;
                    case ColorScheme.Ground: return drawOptions.ColorRectForGround;
                    // Reached only for values outside the five schemes, such as Count. Calc cannot
                    // produce such a value while _colors has five entries.
                    default:
                        throw new ApplicationException("Unexpected value " + _colorScheme);
                }
            }
        }

        public Color ColorQuadraliteral
        {
            get
            {
                Options.Options_Drawing drawOptions = MissionEditorPlugin.Options.Drawing;
                switch (_colorScheme)
                {
                    case ColorScheme.Winter: return drawOptions.ColorQuadrilateralForWinter;
                    case ColorScheme.Spring: return drawOptions.ColorQuadrilateralForSpring;
                    case ColorScheme.Summer: return drawOptions.ColorQuadrilateralForSummer;
                    case ColorScheme.Autumn: return drawOptions.ColorQuadrilateralForAutumn;
                    case ColorScheme.Ground: return drawOptions.ColorQuadrilateralForGround;
                    default:
                        throw new ApplicationException("Unexpected value " + _colorScheme);
                }
            }
        }

        public Color ColorSelectionRect
        {
            get 
            {
                Options.Options_Drawing drawOptions = MissionEditorPlugin.Options.Drawing;
                switch (_colorScheme)
                {
                    case ColorScheme.Winter: return drawOptions.ColorSelectionRectForWinter;
                    case ColorScheme.Spring: return drawOptions.ColorSelectionRectForSpring;
                    case ColorScheme.Summer: return drawOptions.ColorSelectionRectForSummer;
                    case ColorScheme.Autumn: return drawOptions.ColorSelectionRectForAutumn;
                    case ColorScheme.Ground: return drawOptions.ColorSelectionRectForGround;
                    default:
                        throw new ApplicationException("Unexpected value " + _colorScheme);
                }
            }
        }

        public Color ColorSelectionQuadraliteral
        {
            get
            {
                Options.Options_Drawing drawOptions = MissionEditorPlugin.Options.Drawing;
                switch (_colorScheme)
                {
                    case ColorScheme.Winter: return drawOptions.ColorSelectionQuadrilateralForWinter;
                    case ColorScheme.Spring: return drawOptions.ColorSelectionQuadrilateralForSpring;
                    case ColorScheme.Summer: return drawOptions.ColorSelectionQuadrilateralForSummer;
                    case ColorScheme.Autumn: return drawOptions.ColorSelectionQuadrilateralForAutumn;
                    case ColorScheme.Ground: return drawOptions.ColorSelectionQuadrilateralForGround;
                    default:
                        throw new ApplicationException("Unexpected value " + _colorScheme);
                }
            }
        }

        /// <summary>
        /// Adding a scheme means adding a new enum member, a new _colors entry in the same
        /// position, and a case in every property here; otherwise that property throws.
        /// </summary>
        public Color ColorSelectedMGIcon
        {
            get
            {
                Options.Options_Drawing drawOptions = MissionEditorPlugin.Options.Drawing;
                switch (_colorScheme)
                {
                    case ColorScheme.Winter: return drawOptions.ColorSelectedMGIconForWinter;
                    case ColorScheme.Spring: return drawOptions.ColorSelectedMGIconForSpring;
                    case ColorScheme.Summer: return drawOptions.ColorSelectedMGIconForSummer;
                    case ColorScheme.Autumn: return drawOptions.ColorSelectedMGIconForAutumn;
                    case ColorScheme.Ground: return drawOptions.ColorSelectedMGIconForGround;
                    default:
                        throw new ApplicationException("Unexpected value " + _colorScheme);
                }
            }
        }

        #endregion -= Color Machinery =-
    }
}
