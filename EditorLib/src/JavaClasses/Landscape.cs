/*
 * Holds only constants and three unused string fields: the tile size and its mask, intersection
 * result codes, the water level, DT_ codes for none, rain and snow, and numeric codes for land
 * types and for land render types.
 */
using System;

namespace Editor.JavaClasses
{
  public class Landscape
  {
    public const float WoodH = 16;

    public const int TILE = 8;
    /// <summary>
    /// Because TILE is a power of two, masking with TILE - 1 gives the offset inside a tile for
    /// non-negative values; for example 13 &amp; 7 = 5. TILE must stay a power of two for this to
    /// hold.
    /// </summary>
    public const int TILEMASK = (TILE - 1);

    #region Physics related stuff
    //Result of intersection
    public const int INTERSECT_NONE = (-1);
    /// <summary>
    /// These codes say whether a hit landed on land or on water, and INTERSECT_NONE means there was
    /// no hit.
    /// </summary>
    public const int INTERSECT_LAND = 0;
    public const int INTERSECT_WATER = 1;
    #endregion


    string _MapName;
    string _MissionName;
    string _ForestName;

    public const float PixelSize=1;
    public const float PixPerMeter = 1;

    #region Water level
    public const float WATER_LEVEL = 32;   // Water level
    #endregion

    #region Day time
    public const int DT_NONE = 0;
    public const int DT_RAIN = 1;
    public const int DT_SNOW = 2;
    #endregion

    #region Flags
    public const bool AITYPEMAP_JAVA = true;
    #endregion

    #region Land type
    //landtype
    public const int LAND_TYPE_NONE = 0;
    public const int LAND_TYPE_ASPHALT = 1;
    public const int LAND_TYPE_SANDROAD = 2;
    public const int LAND_TYPE_GROUND = 3;
    public const int LAND_TYPE_FIELD = 4;
    /// <summary>
    /// The land type codes are not listed in numeric order: GRASS is 6 and TILLAGE is 5.
    /// </summary>
    public const int LAND_TYPE_GRASS = 6;
    public const int LAND_TYPE_TILLAGE = 5;
    public const int LAND_TYPE_SAND = 7;
    public const int LAND_TYPE_CLAY = 8;
    public const int LAND_TYPE_ROCK = 9;
    public const int LAND_TYPE_SWAMP = 10;
    public const int LAND_TYPE_SNOW = 17;
    public const int LAND_TYPE_SNOWROAD = 16;
    public const int LAND_TYPE_WATER = 32;
    /// <summary>
    /// This is one above the largest land type code, LAND_TYPE_WATER at 32, so a table indexed by
    /// land type needs this many entries.
    /// </summary>
    public const int LAND_TYPE_MAX = 33;
    #endregion

    #region Render type
    //render types
    public const int LAND_RENDER_TYPE_NONE = 0;
    public const int LAND_RENDER_TYPE_ASPHALT = 1;
    public const int LAND_RENDER_TYPE_SAND = 3;
    public const int LAND_RENDER_TYPE_SANDROAD = 4;
    public const int LAND_RENDER_TYPE_GROUND = 5;
    public const int LAND_RENDER_TYPE_GRASS = 7;
    public const int LAND_RENDER_TYPE_TILLAGE1 = 9;

    public const int LAND_RENDER_TYPE_SNOW = 11;
    public const int LAND_RENDER_TYPE_SNOWROAD = 13;

    public const int LAND_RENDER_TYPE_TILLAGE2 = 16;
    public const int LAND_RENDER_TYPE_REED = 17;

    public const int LAND_RENDER_TYPE_TRANSP = 33;

    public const int LAND_RENDER_TYPE_NONE2 = 255;
    #endregion
  }
}
