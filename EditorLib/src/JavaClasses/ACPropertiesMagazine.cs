/*
 * Reads a magazine's settings from an ini section. Each BulletPattern entry is resolved into
 * shared bullet data, and Capacity, TracerIndex and StackSize are read as integers with defaults
 * of 0, 1 and -1.
 */
using System;
using Editor.SectFile;

namespace Editor.JavaClasses
{
    public class ACPropertiesMagazine : ACUnitPart
    {
        private ACBulletData[] _bulletPattern;
        private int _capacity;
        private int _tracerIndex;
        private int _stackSize;
        private ACUnitData _magazineData;
        private string _shortName;

        public ACPropertiesMagazine(String typeName, int typeId, String name)
            : base(typeName, typeId, name)
        {
        } 

        public override bool LoadFromIni(ACUnitData owner, ISection iSect)
        {
            // Bullet names that cannot be resolved are logged and skipped, so the pattern keeps
            // only the bullets that were found, in their original order.
            var list = new System.Collections.ArrayList();
            var bullets = SectFileParser.GetStringArray(iSect, "BulletPattern", null);
            if (bullets != null)
            {
                for (var i = 0; i < bullets.Length; i++)
                {
                    var bullet = ACBulletData.GetOrCreateACBulletData(bullets[i]);
                    if (bullet != null)
                    {
                        list.Add(bullet);
                    }
                    else
                    {
                        System.Diagnostics.Trace.TraceError("ACPropertiesMagazine.LoadFromIni: cannot get bullet " + bullets[i] + " in ini " + iSect.Parent.FileName);
                    }
                }
                // If no bullet resolves, _bulletPattern keeps its earlier value, which is null on
                // a fresh object.
                if (list.Count > 0)
                {
                    this._bulletPattern = (ACBulletData[]) list.ToArray(typeof (ACBulletData));
                }
            }
            this._capacity = SectFileParser.GetInt(iSect, "Capacity", 0);
            this._tracerIndex = SectFileParser.GetInt(iSect, "TracerIndex", 1);
            this._stackSize = SectFileParser.GetInt(iSect, "StackSize", -1);
            // Reports success even when some bullets were missing.
            return true;
        }
    }
}
