/*
 * Abstract unit part that adds a private camouflage value to ACUnitPart and passes its constructor
 * arguments straight to the base.
 */
using Editor.SectFile;

namespace Editor.JavaClasses
{
  //===== Класс - базовый скин ============================================
  public abstract class ACBaseSkin : ACUnitPart
	{
		private float _camouflage;

		public ACBaseSkin(string typeName, int typeId, string name) : base(typeName, typeId, name) {}
	} // class ACBaseSkin
}
