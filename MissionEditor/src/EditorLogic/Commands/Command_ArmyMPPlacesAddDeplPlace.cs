/*
 * Adds a deployment place to a multiplayer places list as an undoable command, and marks the
 * mission modified in both directions. Do appends the place and, when the UI is notified, makes it
 * the only selection. Undo takes the place out again and moves the selection only if the removed
 * place was selected.
 */
using System;
using System.Windows.Forms;

using Editor.Commands;

using MissionEditor.Objects;
using MissionEditor.EditorLogic;

namespace MissionEditor.EditorLogic.Commands
{
	public class Command_ArmyMPPlacesAddDeplPlace : ICommandSymmetric
	{
		readonly MPPlaces places;
		readonly MPPlace deplPlace;

		public Command_ArmyMPPlacesAddDeplPlace(MPPlaces places, MPPlace deplPlace)
		{
			this.places		= places;
			this.deplPlace	= deplPlace;
		}

		public object Do(bool notifyUI)
		{
			places.DeplPlaces.Add(deplPlace);

			places.Mission.SetModified();

			if (notifyUI)
			{
				Selection.Instance.Set(deplPlace);
				Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.Add | Editor.eUpdateViewAction.RemoveAll);
				Editor.DocumentManager.Instance.UpdateViews(places.Mission, Editor.UpdateViewArgs.UpdateAll);
			}

			return deplPlace;
		}
		public void Undo(bool notifyUI)
		{
            int index = places.DeplPlaces.IndexOf(deplPlace);
            // If the place is no longer in the list, Undo returns without marking the mission
            // modified or updating views.
            if (-1 == index) return;

            // This is checked before removal, because afterwards the place can no longer be
            // reached by its index.
            bool needReselect = Selection.Instance.Contains(places.DeplPlaces[index]);
            
            places.DeplPlaces.RemoveAt(index);

			places.Mission.SetModified();

			if (notifyUI)
			{
                int count = places.DeplPlaces.Count;
                if (needReselect)
                {
                    // The new selection is the place that slid into the freed slot, else the new
                    // last place, else the places object itself. For example, removing index 1 of
                    // [p0, p1, p2] selects p2, and removing index 2 selects p1.
                    if (count > index)
                    {
					    Selection.Instance.Set(places.DeplPlaces[index]);
                    }
                    else if (count > 0 )
                    {
					    Selection.Instance.Set(places.DeplPlaces[count - 1]);
                    }
                    else
                    {
					    Selection.Instance.Set(places);
                    }

				    Selection.Instance.NotifySelectionChanged(Editor.eUpdateViewAction.Add | Editor.eUpdateViewAction.RemoveAll);
                }

				Editor.DocumentManager.Instance.UpdateViews(places.Mission, Editor.UpdateViewArgs.UpdateAll);
			}
		}
	}
}
