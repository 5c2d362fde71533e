/*
 * Answers the editor's questions about the installed game data. It builds paths under the WW2_DATA
 * folder and picks a mission folder name that no listed campaign uses yet. It filters the unit
 * folders listed by FilesID down to ordinary mission units. It also lists unit classifications,
 * countries that have units, raid entries and maps. Unit checks go through
 * ACUnitData.getOrCreateACUnitData, which caches units that load, so a later scan gets an already
 * loaded unit from that cache. GetAvailableMaps merges map folders known to FilesID with map
 * folders found on disk, filters both by the DLC check, and collects them in a static
 * case-insensitive table that it clears at the start of each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Editor.Configuration.WW2Project;
using Editor.Localization;
using Editor.JavaClasses;
using Editor.SectFile;
using Editor.Utils;

namespace Editor.GameObjects
{
    /// <summary>
    /// Queries on the game data used by the editor.
    /// </summary>
    public class ACDataRequests
    {
        /// <summary>
        /// Shared by every call to GetAvailableMaps, which clears it first. Keys compare without
        /// regard to letter case, so folders named "Map1" and "MAP1" count as one map, and the
        /// spelling added first is the one kept.
        /// </summary>
        private static readonly Hashtable tmpAvailableMapsSet = new Hashtable(StringComparer.InvariantCultureIgnoreCase);

        #region methods ported from java

        public static string MapsFullPath
        {
            get
            {
                return Path.Combine(WW2Options.Instance.Path.WW2_DATA, "maps");
            }
        }

        public static string MissionsFullPath
        {
            get
            {
                return Path.Combine(WW2Options.Instance.Path.WW2_DATA, "missions");
            }
        }


		public static string IngameGeneratorFullPath
		{
			get
			{
				// Path.Combine keeps the trailing slash of "Generator/", so the returned folder
				// path ends in a separator.
				return Path.Combine(WW2Options.Instance.Path.WW2_DATA, "Generator/");
			}
		}



        /// <summary>
        /// True when the mission folder exists under any of the given campaign folders, in any
        /// letter case.
        /// </summary>
        public static bool DoesMissionDirExist(string[] campaignDirs, string missionDirName)
        {
            // An empty campaignDirs array gives false without touching the disk.
            foreach (string campaignDir in campaignDirs)
            {
                // Each campaign name is resolved under MissionsFullPath, and a campaign folder
                // that does not exist is skipped rather than causing a failure.
                string up = Path.Combine(MissionsFullPath, campaignDir);
                // A folder differing only in letter case is the same mission on the game's platform.
                if (Directory.Exists(up) && Array.Exists(Directory.GetDirectories(up),
                    dir => string.Equals(Path.GetFileName(dir), missionDirName, StringComparison.OrdinalIgnoreCase)))
                {
                   return true;
                }
            }
            return false;
        }


        /// <summary>
        /// The campaign dirs to consider which we will not allow to have dirs of the same name.
        /// </summary>
        /// <param name="campaignDirs">like {"Nl_44","Nl_43"}</param>
        /// <param name="missionDirPrefix">preferred missionDirName</param>
        /// <returns>possibly new missionDirName</returns>
        public static string GetUniqueMissionDirName(string[] campaignDirs, string missionDirPrefix)
        {
            // The prefix itself is returned when it is free; otherwise a number is appended.
            // Example: if "Patrol" and "Patrol1" exist in any listed campaign but "Patrol2" does
            // not, the result is "Patrol2".
            if (!DoesMissionDirExist(campaignDirs, missionDirPrefix))
            {
                return missionDirPrefix;
            }
            // Each candidate rescans every campaign folder. Once the suffixes 1 to 999998 are all
            // taken, the loop ends and the exception below is thrown.
            for (int i = 1; i < 999999; ++i)
            {
                string missionDirName = (missionDirPrefix + i);
                if (!DoesMissionDirExist(campaignDirs, missionDirName))
                {
                    return missionDirName;
                }
            }// for
            throw new ArgumentException("Too many directories. I cannot think up a new directory name");
        }


        /// <summary>
        /// Returns the unit only when FilesID marks the folder as a unit folder, the unit loads and
        /// passes the DLC check inside getOrCreateACUnitData, and it counts as ordinary. An
        /// ordinary item container is not destroyed on an empty backpack, and any other ordinary
        /// unit is a user unit, which ACUnitData makes false only for GuiType Plane. In every other
        /// case the result is null.
        /// </summary>
        public static ACUnitData TryGetOrdinaryMissionXmlUnit(string unitDir)
        {
            bool isUnitDir = FilesID.IsUnitDir(unitDir);
            if (!isUnitDir)
            {
                return null;
            }

            ACUnitData acUnitData = ACUnitData.getOrCreateACUnitData(unitDir);
            if (acUnitData == null)
            {
                return null;
            }
            // Containers are judged only by their part-list abilities, and IsUserUnit is not
            // checked for them. getPartList builds the list on first use, so this check may read
            // the unit's parts file.
            if (acUnitData.IsItemContainer)
            {
                if (acUnitData.getPartList().getACSimpleAbilities().IsDestroyOnEmptyBackpack)
                {
                    return null;
                }
            }
            else if (!acUnitData.IsUserUnit)
            {
                return null;
            }
            return acUnitData;
        }

		public static ACUnitData TryGetOrdinaryMissionXmlUnit(string unitDir, string filterClassification, string filterCountry)
		{
			ACUnitData acUnitData = TryGetOrdinaryMissionXmlUnit(unitDir);
			if (acUnitData == null)
			{
				return null;
			}
			string unitClassification = ClassificationTypesParser.GetName(acUnitData.unitClassification);
			// The comparison ignores case, so the upper-cased names produced by
			// GetVariantsHighLevelUnitsClassification still match here.
			if (!unitClassification.Equals(filterClassification, StringComparison.InvariantCultureIgnoreCase))
			{
				return null;
			}

			string country = CountryParser.GetName(acUnitData.country);
			// A filterCountry of exactly "ANY", compared with case, accepts units of every
			// country. Any other value must equal the unit's country name, ignoring case.
			if (!country.Equals(filterCountry, StringComparison.InvariantCultureIgnoreCase) &&
				!filterCountry.Equals("ANY")) // we actually frequently find items of the _ANY class of country requested by one of the concrete countries
			{
				return null;
			}
			return acUnitData;
		}


        public static IList GetVariantsHighLevelUnitsClassification( bool includeContainer )
        {
            // Same as the two-argument overload, with howitzers included.
            return GetVariantsHighLevelUnitsClassification( includeContainer, true );
        }

        
        /// <summary>
        /// Walks ClassificationTypes in enum order and returns the upper-cased names of all values
        /// except human, planes and UNKNOWN. It also drops howitzer and container unless the
        /// matching flag asks for them.
        /// </summary>
        public static IList GetVariantsHighLevelUnitsClassification( bool includeContainer, bool includeHowitzer )
        {
            ArrayList res = new ArrayList();

            Array values = Enum.GetValues( typeof( ClassificationTypes ) );

            for ( int i = 0; i < values.Length; ++i )
            {
                ClassificationTypes type = ( ClassificationTypes )values.GetValue( i );

                if ( !type.Equals( ClassificationTypes.human )
                  && !type.Equals( ClassificationTypes.planes )
                  && !type.Equals( ClassificationTypes.UNKNOWN ) 
                  && ( includeHowitzer || !type.Equals( ClassificationTypes.howitzer ) )
                  && ( includeContainer || !type.Equals( ClassificationTypes.container ) ) )
                {
                    string classification = ClassificationTypesParser.GetName( type ).ToUpper();
                    res.Add( classification );
                }
            }
            return res;
        }


        /// <summary>
        /// Names of the countries that have units.
        /// </summary>
        public static IList GetCountryNames(bool useAny)
        {
            ArrayList res = new ArrayList();
            Array obj = System.Enum.GetValues( typeof(Country) );
            for (int i = 0; i < obj.Length; i++)
            {

                Country country = (Country)obj.GetValue(i);
                // UNKNOWN is never listed. ANY is listed only when useAny is true and some unit
                // has country ANY. Each candidate country triggers a full scan in
                // countryUnitsExist, so the cost grows with the number of countries times the
                // number of unit folders.
                if (Country.UNKNOWN != country &&
                    countryUnitsExist(country))
                {
                    if ((Country.ANY == country && useAny == true) || Country.ANY != country)
                    {
                        res.Add(CountryParser.GetName(country).ToUpper());
                    }
                }
            }
            return res;
        }


        /// <summary>
        /// Returns true as soon as one folder listed by FilesID yields an ordinary mission unit of
        /// that country. Folders that are not unit folders, or whose unit fails to load, are passed
        /// over.
        /// </summary>
        public static bool countryUnitsExist(Country country)
        {
            foreach (string dir in FilesID.getInstance())
            {
                ACUnitData tmpUnitData = ACDataRequests.TryGetOrdinaryMissionXmlUnit(dir);
                if (tmpUnitData != null && tmpUnitData.country == country)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads Data/Settings/Raids.ini below the game data folder and returns the items of every
        /// section, section after section as the SectFile gives them, not the section names.
        /// </summary>
        static public IList GetAvailableRaids()
        {
            string filename = Path.Combine(WW2Options.Instance.Path.WW2_DATA, "Data/Settings/Raids.ini");
            ISectFile sectfile = new SectFile.SectFile(filename, SectFile.Factory.SectFileFactory_StringBlock.Instance);

            ArrayList rgSectionNames = new ArrayList();

            foreach (ISection section in sectfile.Data.GetSections())
            {
                foreach (string str in section.Items)
                {
                    rgSectionNames.Add(str);
                }
            }
            return rgSectionNames;
        }






        static public IList GetAvailableMaps()
        {
            // Clearing first keeps maps from an earlier call out of this result.
            tmpAvailableMapsSet.Clear();

            foreach (string path1 in FilesID.getInstance())
            {
                // First pass: folders that FilesID lists as map folders. Each is keyed by its last
                // path segment and kept only if the DLC check allows it.
                if (FilesID.IsMapDir(path1))
                {
                    object o = SFS.DLC.getEntityGUID(path1);
                    if (SFS.DLC.isAllowed(o))
                    {
                        string item = Path.GetFileName(path1);
                        tmpAvailableMapsSet[item] = item;
                    }
                }
            }

            {
                // Second pass: subfolders of the maps folder on disk that are not hidden and that
                // the first pass did not add. Each is checked again as a map folder through its
                // relative path "maps/<name>" and through the DLC check.
                string path = Path.Combine(WW2Options.Instance.Path.WW2_DATA, "maps/");

                if (Directory.Exists(path))
                {
                    string[] maps_folder_contents = Directory.GetDirectories(path);
                 
                    foreach (string str2 in maps_folder_contents)
                    {
                        DirectoryInfo info = new DirectoryInfo(str2);
                        if ((info.Attributes & FileAttributes.Hidden) == 0)
                        {
                            string singleMapFolderName = Path.GetFileName(str2);
                            if (!tmpAvailableMapsSet.ContainsKey(singleMapFolderName))
                            {
                                string path2 = Path.Combine("maps", singleMapFolderName);
                                if (FilesID.IsMapDir(JavaPath.Prepare(path2)))
                                {
                                    object obj2 = SFS.DLC.getEntityGUID(path2);
                                    if (SFS.DLC.isAllowed(obj2))
                                    {
                                        tmpAvailableMapsSet.Add(singleMapFolderName, singleMapFolderName);
                                    }
                                }
                            }
                        }
                    }
                }

                ArrayList list = new ArrayList(tmpAvailableMapsSet.Count);
                list.AddRange(tmpAvailableMapsSet.Keys);
                // The default sort makes the result order independent of which pass found each
                // map.
                list.Sort();
                return list;
            }            
        }
        #endregion

        /// <summary>
        /// Uses the same exclusions as GetVariantsHighLevelUnitsClassification but has no howitzer
        /// or container option: only human, planes and UNKNOWN give false.
        /// </summary>
        public static bool IsHeaderUnitThatHaveIcon(ClassificationTypes type)
        {
			if (type.Equals(ClassificationTypes.human))
				return false;
			if (type.Equals(ClassificationTypes.planes))
				return false;
			if (type.Equals(ClassificationTypes.UNKNOWN))
				return false;
			return true;
        }

    }
}
