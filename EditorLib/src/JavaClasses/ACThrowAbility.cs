namespace Editor.JavaClasses {
	//gun might not exists, use a property for that
	public class ACThrowAbility : ACUnitPart {
		private ACGun _gun;
		private int _ratingType;

		public ACThrowAbility(string typeName, int typeId, string name)
			:
			base(typeName, typeId, name) {
		}

		/// <summary>
		/// Never returns null: a throw gun is created on first access and kept.
		/// </summary>
		public ACGun Gun {
			get {
				if (_gun == null) {
					//create a fake gun
					_gun = ACGun.GetOrCreateACGunThrow();
				}
				return _gun;
			}
		}

	}
}
