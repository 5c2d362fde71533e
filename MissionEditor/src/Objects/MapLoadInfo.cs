/*
 * Reads a map settings file and pulls out the file names for the main texture, height map, AI type
 * map, type map and tree type map. Open loads a SectFile limited to the MAP, WWMAP and TREES
 * sections and returns null if loading fails. LoadFromSectFile can read from that or from any
 * other ISectFile. Missing keys fall back to default file names, and every value is cleaned of '='
 * characters and leading whitespace.
 */
using System;
using System.Windows.Forms;
using Editor;
using ListViewItem=System.Windows.Forms.ListViewItem;
using System.ComponentModel;
using Editor.SectFile;
using Editor.Xml;

namespace MissionEditor.Objects
{
    public class MapLoadInfo : ILoadFromSectFile
    {
        private string maintex;
        public string Maintex
        {
            get { return maintex; }
        }

        private string nearHF;
        public string NearHF
        {
            get { return nearHF; }
        }

        private string typesAi;
        public string TypesAi
        {
            get { return typesAi; }
            set { typesAi = value; }
        }

        private string typeMap;
        public string TypeMap
        {
            get { return typeMap; }
            set { typeMap = value; }
        }

        private string treeTypeMap;

        public string TreeTypeMap
        {
            get { return treeTypeMap; }
        }

        /// <summary>
        /// Registers the three sections this class reads before loading, and returns null rather
        /// than a partly loaded file when LoadFromFile reports failure.
        /// </summary>
        public static SectFile Open(string fileName)
        {
            SectFile ini = new SectFile();
            ini.AcceptSection("MAP");
            ini.AcceptSection("WWMAP");
            ini.AcceptSection("TREES");
            if (false == ini.LoadFromFile(fileName))
                return null;
            return ini;
        }

        public void LoadFromSectFile(ISectFile ini)
        {
            SectFileParser parser = new SectFileParser(ini);
            maintex = parser.GetString("WWMAP", "MainTex", "maintex.tga");
            nearHF = parser.GetString("MAP", "HeightMap", "nearHF.raw");
            typesAi = parser.GetString("MAP", "TypeMapAI", "TypesAI.tga");
            typeMap = parser.GetString("MAP", "TypeMap", "GameTypeMapIndex.tga");
            treeTypeMap = parser.GetString("TREES", "TreeTypeMap", "TreeTypeMap.bin");
            // CreateTrees is cleaned the same way as the paths; text that does not parse as an
            // integer counts as 0.
            string createTreesStr = parser.GetString("TREES", "CreateTrees", "0");
            createTreesStr = createTreesStr.Replace("=", "");
            createTreesStr = createTreesStr.TrimStart();
            int createTrees;
            if( !Int32.TryParse(createTreesStr, out createTrees)) {
                createTrees = 0;
            }
            // The tree map is kept only when CreateTrees is nonzero, so a null TreeTypeMap means
            // trees are off. For example, "= 1" becomes "1", parses to 1, and the map name is
            // kept.
            if (createTrees != 0) {
                treeTypeMap = treeTypeMap.Replace("=", "");
                treeTypeMap = treeTypeMap.TrimStart();
            } else {
                treeTypeMap = null;
            }

            // Removing '=' and then trimming turns a value like "= maintex.tga" into
            // "maintex.tga"; trailing whitespace is left as is.
            maintex = maintex.Replace("=", "");
            maintex = maintex.TrimStart();
            nearHF = nearHF.Replace("=", "");
            nearHF = nearHF.TrimStart();
            typesAi = typesAi.Replace("=", "");
            typesAi = typesAi.TrimStart();
            typeMap = typeMap.Replace("=", "");
            typeMap = typeMap.TrimStart();

        }
    }
}
