/*
 * Abstract INetMission base that keeps shared mission data in fields. Only the player limit and
 * the map name are protected, so those are the only two that subclasses can reach directly.
 */
using Editor.Localization;
using Editor.SectFile;
using Editor.JavaClasses;

namespace Editor.JavaClasses
{
    public abstract class MPMissionBase : INetMission
    {
        private string _missionSID;

        protected int _maxPlayers;

        private string _fullName;

        private int _mpType;

        private string _description;

        protected string _mapName;

        private string _sTimeLimit;

        private bool _bAllowTimeLimitChange;

        protected MPMissionBase()
        {
        }
    }
}
