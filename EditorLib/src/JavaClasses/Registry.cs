using System;
using System.Collections.Generic;
using System.Diagnostics;

using Editor.SectFile;

namespace Editor.JavaClasses
{
	/// <summary>
	/// Creates unit parts from the sections of a unit or parts file. The "Type" key of a section
	/// names the part type; sections without it ([Base], [Animator], [MoveType]) are no parts.
	/// </summary>
	public static class Registry
	{
		public const int TYPEID_CREWPLACE = 12;
		public const int TYPEID_ARMORED_BODY = 13;
		public const int TYPEID_ARMORED_HEAD = 14;

		private delegate ACUnitPart PartCreator(string typeName, int typeId, string name);

		private class PartType
		{
			public readonly string typeName;
			public readonly int typeId;
			public readonly PartCreator create;

			public PartType(string typeName, int typeId, PartCreator create)
			{
				this.typeName = typeName;
				this.typeId = typeId;
				this.create = create;
			}
		}

		private static readonly Dictionary<string, PartType> _types = new Dictionary<string, PartType>(StringComparer.InvariantCultureIgnoreCase);

		static Registry()
		{
			Add("Armored", (int)LISTBYTYPE_INDEX.ARMORED, (t, i, n) => new ACArmoredPart(t, i, n));
			Add("ArmoredBody", TYPEID_ARMORED_BODY, (t, i, n) => new ACArmoredPart(t, i, n));
			Add("ArmoredHead", TYPEID_ARMORED_HEAD, (t, i, n) => new ACArmoredPart(t, i, n));
			Add("Human", (int)LISTBYTYPE_INDEX.HUMAN, (t, i, n) => new ACHuman(t, i, n));
			Add("HumanSkin", (int)LISTBYTYPE_INDEX.HUMAN_SKINS, (t, i, n) => new ACHumanSkin(t, i, n));
			Add("Wreckage", (int)LISTBYTYPE_INDEX.WRECKAGE_PARTS, (t, i, n) => new ACUnitPart(t, i, n));
			Add("WeaponStatic", (int)LISTBYTYPE_INDEX.WEAPON_STATIC, (t, i, n) => new ACWeaponStatic(t, i, n));
			Add("Diesel", (int)LISTBYTYPE_INDEX.DIESELS, (t, i, n) => new ACDiesel(t, i, n));
			Add("Turret", (int)LISTBYTYPE_INDEX.TURRET, (t, i, n) => new ACTurret(t, i, n));
			Add("Hatch", (int)LISTBYTYPE_INDEX.HATCH, (t, i, n) => new ACHatch(t, i, n));
			Add("AeroControls", (int)LISTBYTYPE_INDEX.AEROCONTROLS, (t, i, n) => new ACAeroControls(t, i, n));
			Add("VehicleSkin", (int)LISTBYTYPE_INDEX.VEHICLE_SKINS, (t, i, n) => new ACVehicleSkin(t, i, n));
			Add("ThrowAbility", (int)LISTBYTYPE_INDEX.THROW_ABILITY, (t, i, n) => new ACThrowAbility(t, i, n));
			Add("CrewSet", (int)LISTBYTYPE_INDEX.CREWSETS, (t, i, n) => new ACCrewSet(t, i, n));
			Add("CrewPlace", TYPEID_CREWPLACE, (t, i, n) => new ACCrewPlace(t, i, n));
			Add("SimpleAbilities", (int)LISTBYTYPE_INDEX.SIMPLEABILITIES, (t, i, n) => new ACSimpleAbilities(t, i, n));
			Add("BackpackSet", (int)LISTBYTYPE_INDEX.BACKPACKSETS, (t, i, n) => new ACBackpackSet(t, i, n));
			// The magazine and weapon item properties share one slot.
			Add("PropertiesMagazine", (int)LISTBYTYPE_INDEX.PROPERTIES, (t, i, n) => new ACPropertiesMagazine(t, i, n));
			Add("PropertiesWeaponItem", (int)LISTBYTYPE_INDEX.PROPERTIES, (t, i, n) => new ACPropertiesWeaponItem(t, i, n));
		}

		private static void Add(string typeName, int typeId, PartCreator create)
		{
			_types[typeName] = new PartType(typeName, typeId, create);
		}

		/// <summary>
		/// Returns null for a section without "Type", for an unknown type (traced) and for a part
		/// whose LoadFromIni fails. The part is named after its section.
		/// </summary>
		public static ACUnitPart CreateACUnitPart(ACUnitData owner, ISection iSect)
		{
			string typeName = SectFileParser.GetString(iSect, "Type", null);
			if (typeName == null)
				return null;

			PartType type;
			if (!_types.TryGetValue(typeName, out type))
			{
				Trace.TraceError("Registry.CreateACUnitPart: unknown part type " + typeName + " in [" + iSect.Name + "] of " + iSect.Parent.FileName);
				return null;
			}

			ACUnitPart part = type.create(type.typeName, type.typeId, iSect.Name);
			if (!part.LoadFromIni(owner, iSect))
				return null;
			return part;
		}
	}
}
