/*
 * Undoable command that puts a link object into a mission array. The first Do appends it. After an
 * Undo, Do reinserts it at the index that Undo recorded, so redo puts it back in its original
 * position. Both directions mark the mission modified, and they refresh the array's views only
 * when notifyUI is set.
 */
using Editor;
using Editor.Commands;
using Editor.Data;
using Editor.Utils;
using MissionEditor.Objects;

namespace MissionEditor.EditorLogic.Commands
{
    public class Command_MissionAddLink : ICommandSymmetric
    {
        private readonly Mission _mission;
        private readonly MissionArray _missionArray;
        private readonly MissionObjectLink _missionObjectLink;
        /// <summary>
        /// -1 means no position is known yet, so Do appends. Undo stores here the value returned by
        /// Remove.
        /// </summary>
        private int _indexAt = -1;

        public Command_MissionAddLink(Mission mission, MissionArray missionArray, MissionObjectLink missionObjectLink)
        {
            _mission = mission;
            _missionArray = missionArray;
            _missionObjectLink = missionObjectLink;
        }

        public object Do(bool notifyUI)
        {
            if (-1 == _indexAt)
            {
                _missionArray.Add(_missionObjectLink);
            }
            else
            {
                _missionArray.Insert(_indexAt, _missionObjectLink);
            }

            _mission.SetModified();

            if (notifyUI)
            {
                DocumentManager2.Instance.UpdateViews(_missionArray, System.EventArgs.Empty);
            }
            return _missionObjectLink;
        }

        public void Undo(bool notifyUI)
        {
            _indexAt = _missionArray.Remove(_missionObjectLink);
            _mission.SetModified();
            if (notifyUI)
            {
                DocumentManager2.Instance.UpdateViews(_missionArray, System.EventArgs.Empty);
            }
        }
    }


}
