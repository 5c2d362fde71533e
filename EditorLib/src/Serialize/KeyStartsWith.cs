/*
 * Three IProfileCondition filters. One tests the prefix of an item's key; the other two test the
 * prefix or suffix of the section name fetched from the profile table by index.
 */
using System;

namespace Editor.Serialize {
  public class KeyStartsWith:IProfileCondition {
    string keyStart;

    public KeyStartsWith(string keyStart) {
      this.keyStart = keyStart;
    }

    #region IProfileCondition Members

    public bool ItemMatchesCondition(int iSection, string Key, string Value) {
      // StartsWith(string) compares using the current culture, and a null key throws.
      return Key.StartsWith(keyStart);
    }

    #endregion
  }

  public class ProfileSectionStartsWith:IProfileCondition {
    string SectionPartName;
    IProfileTable table;

    public ProfileSectionStartsWith(IProfileTable table, string SectionStart) {
      this.SectionPartName = SectionStart;
      this.table = table;
    }
    #region IProfileCondition Members

    public bool ItemMatchesCondition(int iSection, string Key, string Value) {
      // The key and value are ignored; only the section at iSection decides the match.
      return table.GetSectionName(iSection).StartsWith(SectionPartName);
    }
    #endregion
  }

  public class ProfileSectionEndsWith:IProfileCondition {
    string SectionPartName;
    IProfileTable table;

    public ProfileSectionEndsWith(IProfileTable table, string SectionStart) {
      this.SectionPartName = SectionStart;
      this.table = table;
    }
    #region IProfileCondition Members

    public bool ItemMatchesCondition(int iSection, string Key, string Value) {
      return table.GetSectionName(iSection).EndsWith(SectionPartName);
    }
    #endregion
  }
}
