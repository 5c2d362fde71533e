/*
 * Chooses a random X and Y for a support inside the generator's support zone, on the side of the
 * near zone that faces the army's rect on each axis. One random flag picks, per axis, between a
 * band that stays outside the near zone and a wider band reaching the near zone's center. The same
 * flag has opposite effects on the two axes.
 */
using System;

using Editor.Utils;

using MissionEditor.Objects;

namespace MissionGen.Objects.Generators
{
    static class GenerateSupportPos
    {
        /// <summary>
        /// One generator is shared by all calls and seeded from the current millisecond, so the
        /// seed is between 0 and 999.
        /// </summary>
        private static readonly Random _tmpRandomSeed = new Random(System.DateTime.Now.Millisecond);

        public static void Do(MissionGenerator mgen, MissionArmy army, Support support)
        {
            MissionRect rectArmy = mgen.ArmyGenerator.GetArmyRect(army);
            // Next(1, 100) yields 1 to 99, so values 51 to 99 set the flag, which is 49 chances in
            // 99.
            bool around = (_tmpRandomSeed.Next(1, 100) > 50);

            {
                // The army is on the low-X side of the near zone. With the flag set, X stays
                // strictly left of the near zone; without it, X can reach up to the near zone's
                // center.
                if (MissionGenerator._nearZoneRect.CenterPoint.X > rectArmy.CenterPoint.X)
                {
                    if (around)
                    {
                        // Random.Next excludes the upper bound and throws
                        // ArgumentOutOfRangeException when the lower bound exceeds it. This
                        // happens, for example, when the near zone starts within a unit of the
                        // support zone's left edge.
                        support.X = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._supportZoneRect.X + 1f),
                                        (int)(MissionGenerator._nearZoneRect.X - 1f));
                    }
                    else
                    {
                        support.X = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._supportZoneRect.X + 1f),
                                        (int)(MissionGenerator._nearZoneRect.CenterPoint.X));
                    }
                }
                else
                {
                    // The mirror case on the high-X side. The flag keeps X beyond the near zone's
                    // right edge; without it, X can start at the near zone's center.
                    if (around)
                    {
                        support.X = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._nearZoneRect.X + MissionGenerator._nearZoneRect.Width + 1f),
                                        (int)(MissionGenerator._supportZoneRect.X + MissionGenerator._supportZoneRect.Width - 1f));
                    }
                    else
                    {
                        support.X = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._nearZoneRect.CenterPoint.X),
                                        (int)(MissionGenerator._supportZoneRect.X + MissionGenerator._supportZoneRect.Width - 1f));
                    }
                }
            }

            {
                // On Y the flag's meaning is swapped. With the flag set, Y may reach the near
                // zone's center, and without it Y stays outside the near zone. A single flag
                // therefore keeps exactly one axis clear of the near zone.
                if (MissionGenerator._nearZoneRect.CenterPoint.Y > rectArmy.CenterPoint.Y)
                {
                    if (around)
                    {
                        support.Y = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._supportZoneRect.Y + 1f),
                                        (int)(MissionGenerator._nearZoneRect.CenterPoint.Y));
                    }
                    else
                    {
                        support.Y = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._supportZoneRect.Y + 1f),
                                        (int)(MissionGenerator._nearZoneRect.Y - 1f));
                    }
                }
                else
                {
                    if (around)
                    {
                        support.Y = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._nearZoneRect.CenterPoint.Y),
                                        (int)(MissionGenerator._supportZoneRect.Y + MissionGenerator._supportZoneRect.Height - 1f));
                    }
                    else
                    {
                        // The army is on the high-Y side. Without the flag, Y lies between the
                        // near zone's bottom edge plus one and the support zone's bottom edge
                        // minus one.
                        support.Y = _tmpRandomSeed.Next(
                                        (int)(MissionGenerator._nearZoneRect.Y + MissionGenerator._nearZoneRect.Height + 1f),
                                        (int)(MissionGenerator._supportZoneRect.Y + MissionGenerator._supportZoneRect.Height - 1f));
                    }
                }
            }
        }
    }
}
