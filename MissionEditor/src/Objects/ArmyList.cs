namespace MissionEditor.Objects {
	using System;
	using System.Collections;

	public class ArmyList: IEnumerable
	{
		private readonly Mission	_mission;
		// use System.Collections here to minimize dependance
		private ArrayList       	_listArmy = new ArrayList();
		/// <summary>
		/// Keyed by army Index; adding a second army with the same index replaces the first in this
		/// table but keeps both in the list.
		/// </summary>
		private Hashtable			_dicIdToArmy = new Hashtable();

		public ArmyList(Mission mission)
		{
			_mission = mission;
		}

		/// <summary>
		/// Добавить армию
		/// </summary>
		/// <returns></returns>
		public MissionArmy AddArmy()
		{
			MissionArmy army = _mission.NewArmy();
			Editor.Root.Instance.CmdEnv.Do(
				new MissionEditor.EditorLogic.Commands.Command_MissionAddArmy(_mission, army), true);

			return army;
		}
		/// <summary>
		/// Удалить армию
		/// </summary>
		/// <param name="army"></param>
		public void RemoveArmy(MissionArmy army)
		{
			Editor.Root.Instance.CmdEnv.DoInversed(
				new MissionEditor.EditorLogic.Commands.Command_MissionAddArmy(_mission, army), true);
		}

		// these methods are called by command class: AddArmyCommand
		internal void AddArmyWoCmd(MissionArmy army, bool updateModifyFlag)
		{
			_listArmy.Add(army);
			// Re-sorted on every add; this requires MissionArmy to be comparable.
			_listArmy.Sort();
			_dicIdToArmy[army.Index] = army;

			if (updateModifyFlag)
				_mission.SetModified();
		}

		internal void RemoveArmyWoCmd(MissionArmy army)
		{
			// Removes by the army's current Index, so Index must not change while the army is in
			// the list.
			_listArmy.Remove(army);
			_dicIdToArmy.Remove(army.Index);

			_mission.SetModified();
		}

		public bool Contains(MissionArmy army)
		{
			return _listArmy.Contains(army);
		}
		
		public MissionArmy GetFirstGameArmy()
		{
			MissionArmy pArmy = null;
			foreach(MissionArmy army in _listArmy)
			{
				if(army.IsGameArmy())
				{
					pArmy = army;
					break;
				}
			}
			return pArmy;
		}

		/// <summary>
		/// Количество армий
		/// </summary>
		public int Count { get { return _dicIdToArmy.Count; }}

		public int GetMaxArmyIndex()
		{
			int index = 0;

			foreach(MissionArmy army in _listArmy)
			{
				index = Math.Max(index, army.Index);
			}

			return index;
		}

		/// <summary>
		/// Индекс первой армии, которая в общем массиве отсутствует.
		/// Если свободных нет, то следующий номер после максимального
		/// </summary>
		/// <returns></returns>
		public int GetFirstFreeArmyIndex()
		{
			// Looks for the first unused index from 1. If 1 to 33 are all taken, it returns the
			// largest index in use, which is already occupied.
			int index = 1;
			MissionArmy army = GetArmy(index);
			while(army != null && index <= 32)
				army = GetArmy(++index);

			if(army != null)
				index = GetMaxArmyIndex();

			return index;
		}

		/// <summary>
		/// Получить армию по её идентификатору
		/// </summary>
		/// <param name="iArmy"></param>
		/// <returns></returns>
		public MissionArmy GetArmy(int iArmy)
		{
			MissionArmy army = _dicIdToArmy[iArmy] as MissionArmy;
			return army;
		}

		/// <summary>
		/// Получить армию по ее названию
		/// </summary>
		/// <param name="army"></param>
		/// <returns></returns>
		public MissionArmy GetArmy(string armyName)
		{
			// Linear search; returns the first army with that name, or null.
			foreach(MissionArmy army in this)
			{
				if(army.Name == armyName)
					return army;
			}
			return null;
		}

		#region IEnumerable
		public IEnumerator GetEnumerator()
		{
			return _listArmy.GetEnumerator();
		}
		#endregion
	}
}
