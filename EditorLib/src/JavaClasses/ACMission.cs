using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Editor.Configuration.WW2Project;
using Editor.SectFile;
using Editor.UI;
using Editor.Utils;

namespace Editor.JavaClasses {
	/// <summary>
	/// Holds one mission's settings; the default constructor leaves all fields at their defaults,
	/// so the date, army id and diplomacy tables start as zero or null.
	/// </summary>
	public class ACMission {
		//файл, в котором лежит эта миссия
		private string _missionFileName;

		private string _map;
		private int _playerArmyId;
		private string _title;
		private string _raid;
		private int _year;
		private int _month;
		private int _day;

		//номер последнего созданного юнита
		private int _maxUnitID;

		/// <summary>
		/// Jagged arrays, so each row may differ in length and starts null until assigned.
		/// </summary>
		private int[][] _diplomacyConflicts;
		private int[][] _diplomacyAllies;
		private int[][] _diplomacyNeutrals;

		//задавать ли расположение войск вручную?
		private bool _manualComposition;
		//выводить ли резервные отряды из игры, когда проигрывается сторона?
		private bool _outdateReserveDetachment;


		//превоначальное состояние погоды
		private WeatherPreset _weatherPreset;
		//тип мультиплейера
		private INetMission _mpType;

		private IList _armies;

		//конструктор по умолчанию
		public ACMission() {
		}
	}
}
