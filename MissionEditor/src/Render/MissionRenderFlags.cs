namespace MissionEditor.Render
{
    /// <summary>
    /// Which layers and objects the map view draws and offers for picking. The terrain and the
    /// objects most views need are on by default; the other map layers, roads, group rects and
    /// supports are off until a view turns them on.
    /// </summary>
    public class MissionRenderFlags
    {
        public bool Terrain = true;
        public bool HeightMap;
        public bool Isolines;
        public bool TypesAi;
        public bool TypeMap;
        public bool Roads;
        public bool Statics;
        public bool Trees;
        public bool Territory = true;
        public bool Rects = true;
        public bool RectNames = true;
        public bool RectNamesEditorStyle;
        public bool Units = true;
        public bool GroupRects;
        public bool Selectors = true;
        public bool Formation = true;
        public bool Supports;
        public bool MPPlaces = true;
        public bool Sounds = true;
        public bool Effects = true;

        /// <summary>
        /// Takes the flags of <paramref name="flags"/>. The map layers the user switches on the
        /// view itself are taken only when asked: the height map and isolines with
        /// <paramref name="copyHeightLayers"/>, trees with <paramref name="copyTrees"/> and
        /// statics with <paramref name="copyStatics"/>.
        /// </summary>
        public void CopyFrom(MissionRenderFlags flags, bool copyHeightLayers, bool copyTrees, bool copyStatics)
        {
            Terrain = flags.Terrain;
            TypesAi = flags.TypesAi;
            TypeMap = flags.TypeMap;
            Roads = flags.Roads;
            Territory = flags.Territory;
            Rects = flags.Rects;
            RectNames = flags.RectNames;
            RectNamesEditorStyle = flags.RectNamesEditorStyle;
            Units = flags.Units;
            GroupRects = flags.GroupRects;
            Selectors = flags.Selectors;
            Formation = flags.Formation;
            Supports = flags.Supports;
            MPPlaces = flags.MPPlaces;
            Sounds = flags.Sounds;
            Effects = flags.Effects;

            if (copyHeightLayers)
            {
                HeightMap = flags.HeightMap;
                Isolines = flags.Isolines;
            }
            if (copyTrees)
                Trees = flags.Trees;
            if (copyStatics)
                Statics = flags.Statics;
        }
    }
}
