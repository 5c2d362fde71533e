/*
 * Holds the mission settings the wizard collects as public fields, and passes the directory name
 * and map name straight through to the wrapped Mission.
 */
using System;

using MissionEditor.Objects;

using Editor.JavaClasses;

namespace MissionGen.Objects
{
    public class MissionInfo
    {
        public string _missionName;
        public string _missionDescription;

        public string _taskName;
        public string _taskDescription;

        public MissionType _missionType;

        public bool _dateTimeDefined;
        public DateTime _dateTime;

        public WeatherPreset _weather;

        public int _playerReservesCost;


        private readonly Mission _mission;
        /// <summary>
        /// Created once with the info object; the reference cannot be replaced, but its contents
        /// can change.
        /// </summary>
        public readonly WinConditions _winConditions = new WinConditions();

        public MissionInfo(Mission mission)
        {
            _mission = mission;
        }

        /// <summary>
        /// No separate copy is stored; reads and writes go directly to the mission's Name.
        /// </summary>
        public string MissionDirName
        {
            get
            {
                return _mission.Name;
            }

            set
            {
                _mission.Name = value;
            }
        }

        public string MapName
        {
            get
            {
                return _mission.Map.Value;
            }
            set
            {
                _mission.Map.SetValue(value, true);
            }
        }
    }
}
