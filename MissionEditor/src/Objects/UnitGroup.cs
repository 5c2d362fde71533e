/*
 * Two property-grid data types for mission units. ClassificationCountryUnit is a cascading
 * classification/country/name picker: each part is a lazily created TStringVariant whose offered
 * values depend on the parts above it, and changing a part clears the part below it and marks the
 * mission modified. BPSet is a named backpack set built from the unit data's set definition,
 * grouped per place. Its item counts come from saved XML when present and from the definition
 * otherwise, and it writes items only when some group is overridden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.ComponentModel.Generic;
using Editor.GameObjects;
using Editor.JavaClasses;
using Editor.Utils;
using Editor.Xml;
using MissionEditor.Objects.Roads;

#nullable enable

namespace MissionEditor.Objects
{
  [TypeConverter (typeof (ExpandableObjectConverter))]
  public class ClassificationCountryUnit
  {
    private const string CLASSIFICATION_ALL = "ALL";

    /// <summary>
    /// Each variant is created on first property access, so the getters never return null.
    /// </summary>
    private TStringVariant? _classification;
    private TStringVariant? _country;
    private TStringVariant? _name;
    private Mission? _mission;

    public ClassificationCountryUnit (Mission? mission) => _mission = mission;

    public ClassificationCountryUnit()
      : this (null)
    {
    }

    /// <summary>
    /// Assigning through the Classification getter creates the variant first.
    /// </summary>
    public ClassificationCountryUnit (string? classification, Mission? mission)
      : this (mission) => Classification!.value = classification;

    public ClassificationCountryUnit (ClassificationCountryUnit other, Mission? mission)
      : this (other.Classification!.value, mission)
    {
      Country!.value = other.Country!.value;
      Name!.value = other.Name!.value;
    }

    /// <summary>
    /// Classification and country are turned into names by their parsers; the name part is the
    /// unit's directory name.
    /// </summary>
    public ClassificationCountryUnit (ACUnitData data, Mission? mission)
      : this (ClassificationTypesParser.GetName (data.unitClassification), mission)
    {
      Country!.value = CountryParser.GetName (data.country);
      Name!.value = data.DirName;
    }

    [Category ("Data")]
    public TStringVariant? Classification
    {
      get
      {
        if (_classification == null)
        {
          _classification = new TStringVariant (null, GetVariants_Classification);
          _classification.Policy = new VariantPolicy (true, false);
          _classification.ValueAfterChange += Classification_ValueAfterChange;
        }

        return _classification;
      }
      set => _classification = value;
    }
    [Category ("Data")]
    public TStringVariant? Country
    {
      get
      {
        if (_country == null)
        {
          _country = new TStringVariant (null, GetVariants_Country);
          _country.Policy = new VariantPolicy (true, false);
          _country.ValueAfterChange += Country_ValueAfterChange;
        }

        return _country;
      }
      set => _country = value;
    }
    [Category ("Data")]
    public TStringVariant? Name
    {
      get
      {
        if (_name == null)
        {
          _name = new TStringVariant (null, GetVariants_Name);
          _name.Policy = new VariantPolicy (true, false);
          _name.ValueAfterChange += Name_ValueAfterChange;
        }

        return _name;
      }
      set => _name = value;
    }

    [Browsable (false)]
    public Mission? Mission
    {
      get => _mission;
      set => _mission = value;
    }

    public IList<string> GetVariants_Classification()
    {
      List<string> result = new List<string>();

      // удаляем КШ
      string shtabClassify = ClassificationTypesParser.GetName (ClassificationTypes.UNKNOWN);
      // The staff classification has no value of its own in ClassificationTypes and reads as
      // UNKNOWN; it is left out of the offered list, compared without regard to case.
      foreach (string classify in ACDataRequests.GetVariantsHighLevelUnitsClassification (true))
      {
        if (!string.Equals (shtabClassify, classify, StringComparison.InvariantCultureIgnoreCase))
        {
          result.Add (classify);
        }
      }
      return result;
    }

    /// <summary>
    /// The list always begins with an empty entry. Real countries are added only once a
    /// classification other than ALL is chosen, so for 'ALL' the list is just the empty entry.
    /// </summary>
    private IList<string> GetVariants_Country()
    {
      List<string> result = new List<string>
      {
        ""
      };

      if (Classification!.IsNotEmpty && (Classification.Value != CLASSIFICATION_ALL))
      {
        foreach (string country in ACDataRequests.GetCountryNames (true))
        {
          result.Add (country);
        }
      }
      return result;
    }

    /// <summary>
    /// Offers the directory name of each file id that resolves to a unit for the chosen
    /// classification and country. With no country, no classification or ALL, only the empty entry
    /// is offered.
    /// </summary>
    private IList<string> GetVariants_Name()
    {
      string? classification = Classification!.Value;
      string? country = Country!.Value;

      List<string> result = new List<string>
      {
        ""
      };

      if (Country.IsNotEmpty && Classification.IsNotEmpty && (Classification.Value != CLASSIFICATION_ALL))
      {
        foreach (string unitName in FilesID.getInstance())
        {
          ACUnitData? unitData = ACDataRequests.TryGetOrdinaryMissionXmlUnit (unitName, classification!, country!);

          if (unitData != null)
          {
            result.Add (unitData.DirName);
          }
        }
      }
      return result;
    }

    #region Event handling
    /// <summary>
    /// A new classification makes the chosen country stale, so the country is cleared.
    /// </summary>
    private void Classification_ValueAfterChange (ObjectVariant<string> sender, string? newValue)
    {
      Country!.Clear();
      if (_mission != null)
      {
        _mission.SetModified ();
      }
    }

    /// <summary>
    /// Likewise, a new country clears the chosen name.
    /// </summary>
    private void Country_ValueAfterChange (ObjectVariant<string> sender, string? newValue)
    {
      Name!.Clear();
      if (_mission != null)
      {
        _mission.SetModified ();
      }
    }

    private void Name_ValueAfterChange (ObjectVariant<string> sender, string? newValue)
    {
      if (_mission != null)
      {
        _mission.SetModified ();
      }
    }
    #endregion

    public override string ToString()
    {
      string result;
      // Classification 'A', country 'B' and name 'C' give 'A/B/C'. With only a classification set,
      // just that is shown; with no classification, the result is empty.
      if (Classification!.IsNotEmpty && Country!.IsNotEmpty && Name!.IsNotEmpty)
      {
        result = string.Format ("{0}/{1}/{2}", Classification, Country, Name);
      }
      else if (Classification.IsNotEmpty)
      {
        result = string.Format ("{0}", Classification);
      }
      else
      {
        result = "";
      }
      return result;
    }
  }

  public class BPSet : IXmlObject
  {
    public string name;
    public MissionUnit m_unitOwner;
    /// <summary>
    /// Holds BpItemsGroup objects, one per place of the backpack set definition.
    /// </summary>
    public System.Collections.ArrayList /* BpItemsGroup */ m_BPSetGroups = new System.Collections.ArrayList();

    public BPSet(MissionUnit unitOwner)
    {
      m_unitOwner = unitOwner;
    }

    #region IXmlObject Members
    public void SaveToXml(XmlElement node)
    {
      node.AppendNode ("Name", name);

      // If any group is overridden, every group's items are written, not only those of the
      // overridden group. Otherwise only the name is saved.
      bool isTakenOver = false;
      foreach (BpItemsGroup group in m_BPSetGroups)
      {
        isTakenOver |= group.isOverrided();
      }

      foreach (BpItemsGroup group in m_BPSetGroups)
      {
        if (isTakenOver)
        {
          foreach (BpItem item in group.Items)
          {
            XmlElement backpackItemNode = node.CreateNode ("BackpackItem");
            item.SaveToXml (backpackItemNode);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// node may be null, in which case each item keeps its definition count. Otherwise the count is
    /// read from node's BackpackItem children, falling back to the definition count.
    /// </summary>
    public void Init(ACBackpackSet bpset, XmlElement node)
    {
      name = bpset._name;
      m_BPSetGroups.Clear();
      if (bpset.Places != null)
      {
        foreach (ACBackpackSetPlace place in bpset.Places)
        {
          BpItemsGroup group = new BpItemsGroup (this, place);
          foreach (IItemCount itemCount in place._items)
          {
            int count;
            if (node == null)
            {
              count = itemCount.Count;
            }
            else
            {
              count = GetItemsCountFromXml (node, itemCount.Data, itemCount.Count);
            }

            // The definition count is passed alongside the chosen count, so each item keeps both.
            BpItem item = new BpItem (group, itemCount.Data, count, itemCount.Count);
            group.Items.Add (item);
          }

          m_BPSetGroups.Add (group);
        }
      }
    }

    public void LoadFromXml(XmlElement node)
    {
      name = node.GetValue ("Name", null);
      // A set name not found in the unit's data leaves this set with no groups.
      ACBackpackSet? backSet = m_unitOwner.Data.getPartList().getACBackpackSetByName (name);
      if (backSet != null)
      {
        Init (backSet, node);
      }
      else
      {
        m_BPSetGroups.Clear();
      }
    }

    /// <summary>
    /// Sums count over every BackpackItem whose FullName, prefixed with data/items, resolves to the
    /// same unit data. A matching element marked unlim makes the result -1, and later counts are
    /// not added. For example, 2 and 3 give 5, while 2 followed by unlim gives -1. With no match at
    /// all, defValue is returned.
    /// </summary>
    private static int GetItemsCountFromXml(XmlElement parent, ACUnitData itemType, int defValue)
    {
      XmlNodeList backpackItems = parent.GetChildElementsByName ("BackpackItem");
      if (backpackItems != null)
      {
        bool isItemTypeExists = false;
        int res = 0;
        foreach (XmlNode node in backpackItems)
        {
          if (node != null && node is XmlElement)
          {
            string fullName = node.GetValue ("FullName", null);
            if ((fullName != null) && (ACUnitData.getOrCreateACUnitData (JavaPath.AddPrefix ("data/items", fullName)) is ACUnitData tempType) && (tempType == itemType))
            {
              bool unlim = node.GetValue ("unlim", false);
              if (unlim)
              {
                res = -1;
              }
              else if (res >= 0)
              {
                res += node.GetValue ("count", 0);
              }
              isItemTypeExists = true;
            }
          }
        }

        if (isItemTypeExists)
        {
          return res;
        }
      }
      return defValue;
    }

    public BPSet Clone(MissionUnit owner)
    {
      BPSet result = new BPSet (owner);
      result.name = name;
      foreach (BpItemsGroup group in m_BPSetGroups)
      {
        // Each group is cloned with the new set as its owner.
        result.m_BPSetGroups.Add (group.Clone (result));
      }

      return result;
    }

    [Browsable (false)]
    public Mission? Mission => m_unitOwner?.Mission;
  }
}
