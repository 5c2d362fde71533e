/*
 * Loads a vehicle skin's Skin and Division keys and up to nine date ranges from a section, but
 * only after the base loader accepts it. isApplicable then checks a date against those ranges by
 * handing them to ACHumanSkin.checkRangeDate, so LoadFromIni has to run first.
 */
using System;
using System.Text;
using Editor.SectFile;
using Editor.Utils;

namespace Editor.JavaClasses
{
  public class ACVehicleSkin : ACBaseSkin
  {
    /// <summary>
    /// These are parallel arrays: index 0 holds range starts and index 1 holds range ends, with
    /// pair i at the same position in both. The field is only assigned when at least one Date key
    /// gives a valid range.
    /// </summary>
    private System.DateTime[][] _dateRanges;
    private string _skin;
    private string _division;

    public string division { get { return _division; } }

    public ACVehicleSkin(string typeName, int typeId, string name)
      : base(typeName, typeId, name)
    {
    }

    public override bool LoadFromIni(ACUnitData owner, ISection iSect)
    {
      if (base.LoadFromIni(owner, iSect))
      {
        _skin = SectFileParser.GetString(iSect, "Skin", null);
        _division = SectFileParser.GetString(iSect, "Division", null);

        System.Collections.ArrayList ld = new System.Collections.ArrayList();
        System.Collections.ArrayList rd = new System.Collections.ArrayList();
        // Reads Date1 to Date9 in order and stops at the first missing key, so a missing Date2
        // hides Date3 and every key after it.
        for (int i = 1; i < 10; ++i)
        {
          string name = generateName("Date", i);
          string[] strs = SectFileParser.GetStringArray(iSect, name, null);
          if (strs == null)
            break;
          if (2 <= strs.Length)
          {
            try
            {
              System.DateTime l = System.DateTime.ParseExact(strs[0], "d", ci);
              System.DateTime r = System.DateTime.ParseExact(strs[1], "d", ci);
              //apply for all month
              r = tmpCalendar.AddMonths(r, 1);
              // A pair is dropped when its extended end is not after its start. Entries with fewer
              // than two values, or with a date that fails to parse, are skipped as well.
              if (r > l)
              {
                ld.Add(l);
                rd.Add(r);
              }
            }
            catch (FormatException) 
            { }
          }
        }

        if (0 < ld.Count)
        {
          _dateRanges = new System.DateTime[2][];
          _dateRanges[0] = (System.DateTime[])ld.ToArray(typeof(System.DateTime));
          _dateRanges[1] = (System.DateTime[])rd.ToArray(typeof(System.DateTime));
          ld.Clear();
          rd.Clear();
        }

        return true;
      }
      return false;
    }

    public bool isApplicable(System.DateTime date)
    {
      return ACHumanSkin.checkRangeDate(date, _dateRanges);
    }

    private static string generateName(string prefix, int idx)
    {
      // The shared buffer is cleared before each use. For example, prefix Date and index 3 give
      // Date3.
      tmpBuf.Length = 0;
      tmpBuf.Append(prefix);
      tmpBuf.Append(idx);
      return tmpBuf.ToString();
    }

    private static readonly System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ru-RU");
    private static readonly System.Globalization.Calendar tmpCalendar = new System.Globalization.GregorianCalendar();
    private static readonly System.Text.StringBuilder tmpBuf = new System.Text.StringBuilder(30);

  }
}
