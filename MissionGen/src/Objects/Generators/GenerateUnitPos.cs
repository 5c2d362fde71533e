using System;
using System.Collections.Generic;

using Editor.Utils;

using MissionEditor.Objects;

namespace MissionGen.Objects.Generators
{
  internal static class GenerateUnitPos
  {
    /// <summary>
    /// Places the unit on a free cell of a 20-unit grid inside its army rect, then turns it
    /// relative to the territory center.
    /// </summary>
    public static void Do(MissionGenerator mgen, MissionUnit unit)
    {
      // Get the army rect in which the unit is located.
      MissionArmy ownerArmy = unit.OwnerGroup.Army;
      MissionRect armyRect = mgen.ArmyGenerator.GetArmyRect(ownerArmy);
      _tmpGeneratedArmyRect.Set(armyRect);

      // Add a safety margin around the rect so units are not placed 
      // too close to border.
      _tmpGeneratedArmyRect.X += 10;
      _tmpGeneratedArmyRect.Y += 10;
      _tmpGeneratedArmyRect.Width -= 2 * 10;
      _tmpGeneratedArmyRect.Height -= 2 * 10;

      // Store all positions in the rect in this dictionary. As we pick positions for our units, we will remove the used ones.
      IDictionary<PosInfo, PosInfo> allPositions = new Dictionary<PosInfo, PosInfo>();

      // A position infor corresponds to a small rectangular area on the map. 
      // We store no exact positions in this dictionary but an approximation which includes a reasonable margin. 
      for (float y = _tmpGeneratedArmyRect.Y; y < _tmpGeneratedArmyRect.Y + _tmpGeneratedArmyRect.Height + _posDistance; y += _posDistance)
      {
        for (float x = _tmpGeneratedArmyRect.X; x < _tmpGeneratedArmyRect.X + _tmpGeneratedArmyRect.Width + _posDistance; x += _posDistance)
        {
          PosInfo info = new PosInfo(x, y);
          if (!allPositions.ContainsKey(info))
            allPositions.Add(info, info);
        }
      }

      // Remove all pos that are already taken by other units.
      foreach (MissionUnit u in ownerArmy.AllUnitsEnumerator)
      {
        // Only units outside detachments free up cells, and humans count only when their crew
        // owner is a detachment.
        if (u != unit && !u.IsDetachment())
        {
          if (!u.IsHuman() || u.OwnerGroup.CrewOwner.IsDetachment())
          {
            // A unit at (29, 11) rounds to cell (1, 1) and frees the grid point (20, 20).
            PosInfo info = new PosInfo(u.Point.X, u.Point.Y);
            if (allPositions.ContainsKey(info))
              allPositions.Remove(info);
          }
        }
      }

      // If there are free positions left, pick one of them.
      if (allPositions.Count > 0)
      {
        // Convert remaining pos to an index based array to make it easier to pick one randomly.
        PosInfo[] positionsToChooseFrom = new PosInfo[allPositions.Count];
        allPositions.Keys.CopyTo(positionsToChooseFrom, 0);

        // Assign random position.
        PosInfo pos = positionsToChooseFrom[_tmpRandomSeed.Next(0, positionsToChooseFrom.Length)];
        unit.Point.X = pos.X;
        unit.Point.Y = pos.Y;
        // Rounding to the grid can push the point just past the shrunk rect, so it is clamped back
        // inside.
        _tmpGeneratedArmyRect.Clamp(unit.Point);
      }
      else
      {
        // No pos left? Then calculate a random pos within the rect.
        double xRand = _tmpRandomSeed.NextDouble();
        double yRand = _tmpRandomSeed.NextDouble();
        // When no cell is free, the point is drawn from the full rect, without the margin.
        unit.Point.X = (int)Math.Round(armyRect.X + xRand * armyRect.Width);
        unit.Point.Y = (int)Math.Round(armyRect.Y + yRand * armyRect.Height);
      }

      // Calculate position of center of territory.
      MissionRect terrRect = mgen.Mission.Territory;
      float terrCenterX = terrRect.Width / 2 + terrRect.X;
      float terrCenterY = terrRect.Height / 2 + terrRect.Y;

      // Add a border around the central position
      // of the territory to avoid useless oscillation
      // between turning left/right.
      float terrMarginX = terrRect.Width / 6;
      float terrMarginY = terrRect.Height / 6;

      float dirX = terrCenterX - unit.Point.X;
      float dirY = terrCenterY - unit.Point.Y;

      // Heading towards center of territory.
      if (Math.Abs(dirX) > terrMarginX || Math.Abs(dirY) > terrMarginY)
      {
        unit.Azimuth = (float)(Math.Atan2(dirY, dirX) * 180d / Math.PI);
      }
      else
      {
        // If we are too close to center of territory
        // face away from the center.
        if (Math.Abs(dirX) > 0.1f || Math.Abs(dirY) > 0.1f)
        {
          unit.Azimuth = (float)(Math.Atan2(-dirY, -dirX) * 180d / Math.PI);
        }
      }
    }

    /// <summary>
    /// Cells compare by rounded grid index, so nearby points fall into the same dictionary key.
    /// </summary>
    private class PosInfo
    {
      public PosInfo(float x, float y)
      {
        _xDividedByPosDistance = (int)Math.Round(x / _posDistance);
        _yDividedByPosDistance = (int)Math.Round(y / _posDistance);
      }

      public float X { get { return _xDividedByPosDistance * _posDistance; } }
      public float Y { get { return _yDividedByPosDistance * _posDistance; } }

      public override bool Equals(object obj)
      {
        if (obj is PosInfo)
        {
          PosInfo rhs = (PosInfo)obj;
          return rhs._xDividedByPosDistance == _xDividedByPosDistance && rhs._yDividedByPosDistance == _yDividedByPosDistance;
        }

        return false;
      }

      public override int GetHashCode()
      {
        // Cells (1, 2) and (2, 1) share a hash; Equals keeps them as separate keys.
        return _xDividedByPosDistance ^ _yDividedByPosDistance;
      }

      readonly int _xDividedByPosDistance;
      readonly int _yDividedByPosDistance;
    }

    const int _posDistance = 20;
    /// <summary>
    /// Shared static state makes Do unsafe to call from more than one thread at once.
    /// </summary>
    static readonly Random _tmpRandomSeed = new Random(DateTime.Now.Millisecond);
    static readonly Rect _tmpGeneratedArmyRect = new Rect();
  }
}
