/*
 * Copies a float or int into a NumericUpDown after clamping it to the control's Minimum and
 * Maximum, truncated to int, before assigning Value.
 */
using System;

using System.Windows.Forms;

namespace MissionGen.Forms.FormTools
{
  public static class NumericUpDownTools
  {
    public static void CopyClampedRoundedFloatToNud(float value, NumericUpDown nud)
    {
      // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
      int roundedValue = (int)Math.Round(value);
      int clampedValue = Editor.Utils.MathLib.Clamp(roundedValue, (int)nud.Minimum, (int)nud.Maximum);
      nud.Value = clampedValue;
    }

    public static void CopyClampedIntToNud(int value, NumericUpDown nud)
    {
      int clampedValue = Editor.Utils.MathLib.Clamp(value, (int)nud.Minimum, (int)nud.Maximum);
      nud.Value = clampedValue;
    }
  }
}
