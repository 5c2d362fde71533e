/*
 * Adds an area to a net spawn's area list as an undoable editor command, and takes it out again on
 * undo. Do and Undo both mark the mission as modified. When notifyUI is true they also move the
 * shared editor selection and ask the document manager to refresh the mission's views. Do returns
 * the added area.
 */
using System;
using MissionEditor.Objects;
using Editor.Commands;

namespace MissionEditor.EditorLogic.Commands
{
    public class Command_ArmyNetSpawnAddArea : ICommandSymmetric
    {
        private readonly NetSpawn _netSpawn;
        private readonly MPArea _mpArea;
        
        #region -= creation =-
        public Command_ArmyNetSpawnAddArea(NetSpawn netSpawn, MPArea mpArea)
        {
            _netSpawn = netSpawn;
            _mpArea = mpArea;
        }
        #endregion -= creation =-

        #region -= ICommand =-
        public object Do(bool notifyUI)
        {
            // Appends without checking for an existing entry; Undo later removes only the first
            // match that IndexOf finds.
            _netSpawn.Areas.Add(_mpArea);
            _netSpawn.Mission.SetModified();

            if (notifyUI)
            {
                Selection selection = Selection.Instance;
                selection.Set(_mpArea);
                selection.NotifySelectionChanged(Editor.eUpdateViewAction.SelectionChanged);
                Editor.DocumentManager.Instance.UpdateViews(_netSpawn.Mission);
            }

            return _mpArea;
        }

        public void Undo(bool notifyUI)
        {
            int index = _netSpawn.Areas.IndexOf(_mpArea);
            // If the area is no longer in the list, Undo returns at once without marking the
            // mission modified or touching the UI.
            if (-1 == index)
                return;

            // update slection
            bool isOurAreaSelected = Selection.Instance.Contains(_netSpawn.Areas[index]);

            // Selection is tested before this removal, while index still points at our area; after
            // RemoveAt that slot holds a different area or nothing.
            _netSpawn.Areas.RemoveAt(index);
            _netSpawn.Mission.SetModified();

            if (notifyUI)
            {
                Selection selection = Selection.Instance;
                int areaCount = _netSpawn.Areas.Count;
                if (isOurAreaSelected)
                {
                    // Picks the area that slid into the removed slot, otherwise the new last area,
                    // otherwise the spawn itself. Example: removing index 2 of 3 leaves a count of
                    // 2, so Areas[1] is selected.
                    if (areaCount > index)
                        selection.Set(_netSpawn.Areas[index]);
                    else if (areaCount > 0)
                        selection.Set(_netSpawn.Areas[areaCount - 1]);
                    else
                        selection.Set(_netSpawn);

                    selection.NotifySelectionChanged(Editor.eUpdateViewAction.SelectionChanged);
                }

                // now update ui
                Editor.DocumentManager.Instance.UpdateViews(_netSpawn.Mission);            
            }
        }
        #endregion -= ICommand =-

    }
}
