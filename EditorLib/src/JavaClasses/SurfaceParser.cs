/*
 * Converts between surface names written as text and members of the Surface enumeration, in both
 * directions.
 */
namespace Editor.JavaClasses
{

    using System;

    public static class SurfaceParser
    {
        /// <summary>
        /// Matches the name against a fixed set of words, ignoring case under the invariant
        /// culture, so "Asphalt" and "ASPHALT" both give ASPHALT. Null or any other text gives
        /// UNKNOWN. Surrounding spaces are not trimmed, so " sand" is unknown.
        /// </summary>
        public static Surface Parse(string name)
        {
            if (name == null)
                return Surface.UNKNOWN;
            
            // The tests run in order and return at the first match. Each test compares the whole
            // string, so the order never changes the result.
            if(name.Equals("ground",StringComparison.InvariantCultureIgnoreCase))
                return Surface.GROUND;

            if(name.Equals("asphalt",StringComparison.InvariantCultureIgnoreCase))
                return Surface.ASPHALT;

            if(name.Equals("sand",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SAND;

            // "sandroad" and "snowroad" are separate surfaces from "sand" and "snow"; "sandroad"
            // never matches the "sand" test.
            if(name.Equals("sandroad",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SANDROAD;

            if(name.Equals("snow",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SNOW;

            if(name.Equals("snowroad",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SNOWROAD;

            if(name.Equals("field",StringComparison.InvariantCultureIgnoreCase))
                return Surface.FIELD;

            if(name.Equals("tillage",StringComparison.InvariantCultureIgnoreCase))
                return Surface.TILLAGE;

            if(name.Equals("grass",StringComparison.InvariantCultureIgnoreCase))
                return Surface.GRASS;

            if(name.Equals("clay",StringComparison.InvariantCultureIgnoreCase))
                return Surface.CLAY;

            if(name.Equals("rock",StringComparison.InvariantCultureIgnoreCase))
                return Surface.ROCK;

            if(name.Equals("swamp",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SWAMP;

            if(name.Equals("water",StringComparison.InvariantCultureIgnoreCase))
                return Surface.WATER;

            if(name.Equals("sky",StringComparison.InvariantCultureIgnoreCase))
                return Surface.SKY;

            // "steel", "steel2" and "steel3" map to three distinct members, and "STEEL2" in any
            // case maps to STEEL2.
            if(name.Equals("steel",StringComparison.InvariantCultureIgnoreCase))
                return Surface.STEEL;

            if(name.Equals("brick",StringComparison.InvariantCultureIgnoreCase))
                return Surface.BRICK;

            if(name.Equals("concrete",StringComparison.InvariantCultureIgnoreCase))
                return Surface.CONCRETE;

            if(name.Equals("wood",StringComparison.InvariantCultureIgnoreCase))
                return Surface.WOOD;

            if(name.Equals("equipment",StringComparison.InvariantCultureIgnoreCase))
                return Surface.EQUIPMENT;

            if(name.Equals("gasoline",StringComparison.InvariantCultureIgnoreCase))
                return Surface.GASOLINE;

            if(name.Equals("body",StringComparison.InvariantCultureIgnoreCase))
                return Surface.BODY;

            if(name.Equals("glass",StringComparison.InvariantCultureIgnoreCase))
                return Surface.GLASS;

            // "loam", "clay" and "ground" are three distinct members here even though they are
            // close in meaning.
            if(name.Equals("loam",StringComparison.InvariantCultureIgnoreCase))
                return Surface.LOAM;

            if(name.Equals("fabric",StringComparison.InvariantCultureIgnoreCase))
                return Surface.FABRIC;

            if(name.Equals("stone",StringComparison.InvariantCultureIgnoreCase))
                return Surface.STONE;

            // "board" and "wood" map to different members, as do "stone" and "rock".
            if(name.Equals("board",StringComparison.InvariantCultureIgnoreCase))
                return Surface.BOARD;

            if(name.Equals("steel2",StringComparison.InvariantCultureIgnoreCase))
                return Surface.STEEL2;

            if(name.Equals("steel3",StringComparison.InvariantCultureIgnoreCase))
                return Surface.STEEL3;

            // Any name not listed, including "" and "unknown", ends here.
            return Surface.UNKNOWN;
        }

        /// <summary>
        /// Inverse of Parse: it returns the lowercase word that Parse accepts for each listed
        /// member, so GetName(Parse("Rock")) gives "rock". A member added to the enumeration needs
        /// a case here and a test in Parse.
        /// </summary>
        public static string GetName(Surface id)
        {
            switch(id)
            {
                case Surface.GROUND: return "ground";
                case Surface.ASPHALT: return "asphalt";
                case Surface.SAND: return "sand";
                case Surface.SANDROAD: return "sandroad";
                case Surface.SNOW: return "snow";
                case Surface.SNOWROAD: return "snowroad";
                case Surface.FIELD: return "field";
                case Surface.TILLAGE: return "tillage";
                case Surface.GRASS: return "grass";
                case Surface.CLAY: return "clay";
                case Surface.ROCK: return "rock";
                case Surface.SWAMP: return "swamp";
                case Surface.WATER: return "water";
                case Surface.SKY: return "sky";
                case Surface.STEEL: return "steel";
                case Surface.BRICK: return "brick";
                case Surface.CONCRETE: return "concrete";
                case Surface.WOOD: return "wood";
                case Surface.EQUIPMENT: return "equipment";
                case Surface.GASOLINE: return "gasoline";
                case Surface.BODY: return "body";
                case Surface.GLASS: return "glass";
                case Surface.LOAM: return "loam";
                case Surface.FABRIC: return "fabric";
                case Surface.STONE: return "stone";
                case Surface.BOARD: return "board";
                case Surface.STEEL2: return "steel2";
                case Surface.STEEL3: return "steel3";
                // UNKNOWN and any value outside the listed members give "unknown", which Parse
                // maps back to UNKNOWN.
                default: return "unknown";		

            }
        }

    }
}
