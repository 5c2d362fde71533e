/*
 * Maps entity class names to integer class codes and back, using two dictionaries filled once in
 * the static constructor. Both tables hold the same nine pairs, and the codes 2 and 3 are not
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Editor.SectFile;

using Editor.JavaClasses;


namespace Editor.JavaClasses {
  public class EntityCreator {
    public const string CLASSNAME_BINOCULAR = "BINOCULAR";
    public const string CLASSNAME_ITEM_CONTAINER = "ITEM_CONTAINER";
    public const string CLASSNAME_MAGAZINE = "MAGAZINE";
    public const string CLASSNAME_WEAPON_ITEM = "WEAPON_ITEM";
    public const string CLASSNAME_UNIT = "UNIT";
    public const string CLASSNAME_HUMAN = "HUMAN";
    public const string CLASSNAME_DETACHMENT = "DETACHMENT";
    public const string CLASSNAME_STATIC = "STATIC";
    public const string CLASSNAME_PLACEHOLDER = "PLACEHOLDER";

    public const int CLASS_UNLNOWN = -1;
    public const int CLASS_BINOCULAR = 0;
    public const int CLASS_ITEM_CONTAINER = 1;
    public const int CLASS_MAGAZINE = 4;
    public const int CLASS_WEAPON_ITEM = 5;
    public const int CLASS_UNIT = 6;
    public const int CLASS_HUMAN = 7;
    public const int CLASS_DETACHMENT = 8;
    public const int CLASS_STATIC = 9;
    public const int CLASS_PLACEHOLDER = 10;

    /// <summary>
    /// Keys are compared case-sensitively by the default string comparer, so "unit" does not find
    /// CLASS_UNIT.
    /// </summary>
    private static readonly Dictionary<String, int> class2IntMap;
    private static readonly Dictionary<int, String> int2ClassMap;

    static EntityCreator() {
      class2IntMap = new Dictionary<string, int>(17);
      int2ClassMap = new Dictionary<int, string>(17);

      class2IntMap[CLASSNAME_BINOCULAR] = CLASS_BINOCULAR;
      class2IntMap[CLASSNAME_ITEM_CONTAINER] = CLASS_ITEM_CONTAINER;
      class2IntMap[CLASSNAME_MAGAZINE] = CLASS_MAGAZINE;
      class2IntMap[CLASSNAME_WEAPON_ITEM] = CLASS_WEAPON_ITEM;
      class2IntMap[CLASSNAME_UNIT] = CLASS_UNIT;
      class2IntMap[CLASSNAME_HUMAN] = CLASS_HUMAN;
      class2IntMap[CLASSNAME_DETACHMENT] = CLASS_DETACHMENT;
      class2IntMap[CLASSNAME_STATIC] = CLASS_STATIC;
      class2IntMap[CLASSNAME_PLACEHOLDER] = CLASS_PLACEHOLDER;

      int2ClassMap[CLASS_BINOCULAR] = CLASSNAME_BINOCULAR;
      int2ClassMap[CLASS_ITEM_CONTAINER] = CLASSNAME_ITEM_CONTAINER;
      int2ClassMap[CLASS_MAGAZINE] = CLASSNAME_MAGAZINE;
      int2ClassMap[CLASS_WEAPON_ITEM] = CLASSNAME_WEAPON_ITEM;
      int2ClassMap[CLASS_UNIT] = CLASSNAME_UNIT;
      int2ClassMap[CLASS_HUMAN] = CLASSNAME_HUMAN;
      int2ClassMap[CLASS_DETACHMENT] = CLASSNAME_DETACHMENT;
      int2ClassMap[CLASS_STATIC] = CLASSNAME_STATIC;
      int2ClassMap[CLASS_PLACEHOLDER] = CLASSNAME_PLACEHOLDER;

    }

    /// <summary>
    /// An unknown name yields CLASS_UNLNOWN instead of throwing. A null name makes the indexer
    /// throw ArgumentNullException, which is not caught.
    /// </summary>
    public static int getClassByClassName(string className) {
      try {
        return class2IntMap[className];
      } catch (KeyNotFoundException) {
        return CLASS_UNLNOWN;
      }
    }

    /// <summary>
    /// There is no fallback here: a code without a name, such as CLASS_UNLNOWN or 2, throws
    /// KeyNotFoundException.
    /// </summary>
    public static string getClassNameByClass(int cl) {
      return int2ClassMap[cl];
    }
  } // End of 'EntityCreator' class
} // Editor.JavaClasses
