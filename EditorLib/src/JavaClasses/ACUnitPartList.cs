/*
 * Loads a unit's parts from two section files and indexes them by type. LoadParts passes each
 * section to Registry.CreateACUnitPart and sorts the results by _typeId into 29 buckets. It then
 * turns the buckets into arrays, picks out the armored mask, and numbers every part in one flat
 * array. Damage-part data get their own running index while loading. The getters read single parts
 * or whole groups from the per-type arrays.
 */
using System;
using System.Collections;

using Editor.SectFile;

namespace Editor.JavaClasses {
  public class ACUnitPartList {

    private ACUnitPart[] _allParts;
    /// <summary>
    /// Indexed by LISTBYTYPE_INDEX. An entry is null, never empty, when no part of that type was
    /// loaded.
    /// </summary>
    private ACUnitPart[][] _listByType;
    private ACArmoredPart _armoredMask;

    /// <summary>
    /// Counts damage-part data across both files. Only LoadSingleIni changes it, by incrementing,
    /// so a second LoadParts call continues from the old count.
    /// </summary>
    private int _damagePartDataNum;

    private bool _modeHasDown;
    private bool _modeHasMed;
    private bool _modeHasUp;

    public ACUnitPart[] allParts {
      get { return _allParts; }
    }

    public ACUnitPart[][] listByType {
      get { return _listByType; }
    }

    public ACArmoredPart armoredMask {
      get { return _armoredMask; }
    }

    public int damagePartDataNum {
      get { return _damagePartDataNum; }
    }

    public void LoadParts(ACUnitData owner, SectFileParser iniUnit, SectFileParser iniParts) {
      // The 29 buckets must cover every _typeId a created part can have, because LoadSingleIni
      // indexes them without a range check.
      ArrayList[] tmpListByType = new ArrayList[29];
      for (int i = 0; i < tmpListByType.Length;i++ ) {
        tmpListByType[i] = new ArrayList();
      }

      // The unit file is read before the parts file. Its parts therefore come first in each bucket
      // and receive the lower damage-part data indexes.
      LoadSingleIni(tmpListByType, owner, iniUnit);
      LoadSingleIni(tmpListByType, owner, iniParts);

      _listByType = new ACUnitPart[29][];
      for (int i = 0; i < tmpListByType.Length; i++) {
        if (tmpListByType[i] != null && tmpListByType[i].Count > 0) {
          _listByType[i] = (ACUnitPart[]) tmpListByType[i].ToArray(typeof(ACUnitPart));
        }
        tmpListByType[i].Clear();
      }
      
      //Get Armored Mask OffsetMatrix
      ACUnitPart[] armoreds = _listByType[(int) LISTBYTYPE_INDEX.ARMORED];
      // Only an ACArmoredPart whose section name equals "Armored_Mask", ignoring case, qualifies.
      // The first match wins, and the mask stays null if none is found.
      if (armoreds != null) {
        for (int i = 0; i < armoreds.Length; i++) {
          if (armoreds[i] != null && (armoreds[i] is ACArmoredPart) &&
              armoreds[i].sectionName.Equals("Armored_Mask", StringComparison.InvariantCultureIgnoreCase)) {
            _armoredMask = (ACArmoredPart) armoreds[i];
            break;
          }
        }
      }
  
      OnLoadPartsFinished();
    }

    /// <summary>
    /// A null file is skipped, and sections for which the registry returns null are dropped.
    /// </summary>
    private void LoadSingleIni(IList[] tmpListByType, ACUnitData owner, SectFileParser ini) {
      if (ini != null) {
        ISection[] sections = ini.GetSections();
        foreach (ISection section in sections) {
          ACUnitPart tmpPart = Registry.CreateACUnitPart(owner, section);
          if (tmpPart != null) {
            tmpListByType[tmpPart._typeId].Add(tmpPart);

            //Damage Part Data Index
            if (tmpPart.IsDamagePartData()) {
              // Example: if the unit file yields two damage-part data and the parts file one, they
              // receive indexes 0, 1 and 2 in reading order.
              tmpPart.SetDamagePartDataIndex(_damagePartDataNum);
              _damagePartDataNum++;
            }
          }
        }
      }
    }

    /// <summary>
    /// Works in two passes. The first sums the bucket lengths to size _allParts. The second copies
    /// each bucket in type order and gives each part its flat position as its unit-part index.
    /// Example: buckets of length 2, null and 3 give indexes 0 to 1 to the first bucket and 2 to 4
    /// to the third.
    /// </summary>
    private void OnLoadPartsFinished() {
      //ACUnitPartIndex
      int currentIndex = 0;
      for(int i=0;i<_listByType.Length;i++) {
        ACUnitPart[] listByType = _listByType[i];
        if (listByType != null) {
          currentIndex += listByType.Length;
        }
      }
      _allParts = new ACUnitPart[currentIndex];
      currentIndex = 0; //Reset
      for(int i=0;i<_listByType.Length;i++) {
        ACUnitPart[] listByType = _listByType[i];
        if (listByType != null && listByType.Length > 0) {
          for (int k = 0; k < listByType.Length; k++) {
            listByType[k].SetACUnitPartIndex(currentIndex+k);
            _allParts[currentIndex + k] = listByType[k];
          }
          currentIndex += listByType.Length;
        }
      }
    }

    /// <summary>
    /// Single-part getters like this return the first part of their type, or null when that type
    /// had no parts.
    /// </summary>
    public ACHuman getACHuman() {
      ACUnitPart[] humans = _listByType[(int) LISTBYTYPE_INDEX.HUMAN];
      if (humans != null && humans.Length > 0) {
        return (ACHuman)humans[0];
      }
      return null;
    }

    public ACUnitPart[] getACHumanSkins() {
      return _listByType[(int) LISTBYTYPE_INDEX.HUMAN_SKINS];
    }

    public ACUnitPart[] getACWreckageParts() {
      return _listByType[(int) LISTBYTYPE_INDEX.WRECKAGE_PARTS];
    }

    public ACUnitPart[] getACWeaponStatics() {
      return _listByType[(int) LISTBYTYPE_INDEX.WEAPON_STATIC];
    }

    public ACDiesel getACDiesel() {
      ACUnitPart[] worms = _listByType[(int) LISTBYTYPE_INDEX.DIESELS];
      if (worms != null) {
        return (ACDiesel)worms[0];
      }
      return null;
    }

    public ACTurret getACTurret() {
      ACUnitPart[] turrets = _listByType[(int) LISTBYTYPE_INDEX.TURRET];
      if (turrets != null && turrets.Length > 0) {
        return (ACTurret)turrets[0];
      }
      return null;
    }

    public ACUnitPart[] getACHatches() {
      return _listByType[(int) LISTBYTYPE_INDEX.HATCH];
    }

    public ACAeroControls getACAeroControls() {
      ACUnitPart[] aeroControls = listByType[(int) LISTBYTYPE_INDEX.AEROCONTROLS];
      if (aeroControls != null) {
        return (ACAeroControls)aeroControls[0];
      }
      return null;
    }

    public ACUnitPart[] getACVehicleSkins() {
      return _listByType[(int) LISTBYTYPE_INDEX.VEHICLE_SKINS];
    }

    public ACThrowAbility getACThrowAbility() {
      ACUnitPart[] throwAbilities = _listByType[(int)LISTBYTYPE_INDEX.THROW_ABILITY];
      if (throwAbilities != null && throwAbilities.Length > 0) {
        return (ACThrowAbility) throwAbilities[0];
      }
      return null;
    }

    /// <summary>
    /// Compares _name ignoring case. A null name returns null without searching.
    /// </summary>
    public ACHumanSkin getACHumanSkinByName(string name) {
      if (name != null) {
        ACUnitPart[] humanSkins = _listByType[(int) LISTBYTYPE_INDEX.HUMAN_SKINS];
        if (humanSkins != null) {
          for (int i = 0; i < humanSkins.Length; i++) {
            if (humanSkins[i]._name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
              return (ACHumanSkin)humanSkins[i];
            }
          }
        }
      }
      return null;
    }

    public ACVehicleSkin getACVehicleSkinByName(string name) {
      if (name != null) {
        ACUnitPart[] vehicleSkins = _listByType[(int) LISTBYTYPE_INDEX.VEHICLE_SKINS];
        if (vehicleSkins != null) {
          for (int i = 0; i < vehicleSkins.Length; i++) {
            if (vehicleSkins[i]._name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
              return (ACVehicleSkin)vehicleSkins[i];
            }
          }
        }
      }
      return null;
    }

    public ACUnitPart[] getACCrewSets() {
      return _listByType[(int)LISTBYTYPE_INDEX.CREWSETS];
    }

    /// <summary>
    /// A null name matches nothing, because string.Equals with a null argument returns false, so
    /// the result is null.
    /// </summary>
    public ACCrewSet getACCrewSetByName(string name) {
      ACUnitPart[] acCrewSets = _listByType[(int)LISTBYTYPE_INDEX.CREWSETS];
      if (acCrewSets != null) {
        for (int i = 0; i < acCrewSets.Length; i++) {
          if (acCrewSets[i]._name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
            return (ACCrewSet)acCrewSets[i];
          }
        }
      }
      return null;
    }

    public ACSimpleAbilities getACSimpleAbilities() {
      ACUnitPart[] acSimpleAbilities = _listByType[(int) LISTBYTYPE_INDEX.SIMPLEABILITIES];
      if (acSimpleAbilities != null) {
        return (ACSimpleAbilities)acSimpleAbilities[0];
      }
      return null;
    }

    public ACBackpackSet getACBackpackSetByName(string name) {
      ACUnitPart[] acBackpackSets = _listByType[(int) LISTBYTYPE_INDEX.BACKPACKSETS];
      if (acBackpackSets != null) {
        for (int i = 0; i < acBackpackSets.Length; i++) {
          if (acBackpackSets[i]._name.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
            return (ACBackpackSet)acBackpackSets[i];
          }
        }
      }
      return null;
    }

    public ACUnitPart[] getACBackpackSets() {
      return _listByType[(int) LISTBYTYPE_INDEX.BACKPACKSETS];
    }

    public ACPropertiesMagazine getACPropertiesMagazine() {
      ACUnitPart[] acPropertiesMagazines = listByType[(int) LISTBYTYPE_INDEX.PROPERTIES];
      if (acPropertiesMagazines != null && acPropertiesMagazines.Length > 0) {
        // Both this getter and getACPropertiesWeaponItem read the first PROPERTIES part with as,
        // so each returns null when that part is of the other kind.
        return acPropertiesMagazines[0] as ACPropertiesMagazine;
      }
      return null;
    }

    public ACPropertiesWeaponItem getACPropertiesWeaponItem() {
      ACUnitPart[] acPropertiesWeapon = listByType[(int) LISTBYTYPE_INDEX.PROPERTIES];
      if (acPropertiesWeapon != null && acPropertiesWeapon.Length>0) {
        return acPropertiesWeapon[0] as ACPropertiesWeaponItem;
      }
      return null;
    }
  }
}
