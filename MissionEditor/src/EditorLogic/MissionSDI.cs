/*
 * Holds the one mission currently open in the editor as static state. Creating, opening or closing
 * a mission all go through SetCurMission. That method disposes the previous mission and clears the
 * command history when the mission changes. It then notifies the views with
 * EventCurMissionChanged. Only file-not-found and file-load errors are shown to the user. Other
 * exceptions from loading reach the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Editor;
using Editor.Commands;

namespace MissionEditor.EditorLogic
{
	public static class MissionSDI
	{
		/// <summary>
		/// Shared event-args instance that views can compare by reference to recognise a
		/// current-mission change.
		/// </summary>
		public static readonly EventArgs EventCurMissionChanged = new EventArgs();

		static Objects.Mission _mission = null;
		public static Objects.Mission Mission
		{
			get { return _mission; }
		}

        public static void CreateMission()
        {
            CreateMission(true);
        }

		/// <summary>
		/// With bCreateArmy, the new mission gets one army holding one group named "Group1". Every
		/// new mission gets a trigger document with an "init" trigger. Both Modified flags are then
		/// reset, so this setup does not leave the new mission marked as unsaved.
		/// </summary>
		public static void CreateMission( bool bCreateArmy )
		{
			Objects.Mission mission = new Objects.Mission();
			
			if( bCreateArmy )
			{
				Objects.MissionArmy army = mission.NewArmy();
				mission.Armies.AddArmyWoCmd( army, false );

				Objects.MissionGroup group = new Objects.MissionGroup( mission );
				group.Name = "Group1";
				army.AddGroup( group );
			}

			mission.TriggerDoc = new TriggerEditor.TriggerDoc(mission);
			mission.TriggerDoc.AddNewTrigger("init");
			mission.Modified = false;
			mission.TriggerDoc.Modified = false;
			
			SetCurMission( mission );
		}

		/// <summary>
		/// If OpenMission throws, the current mission stays open and unchanged.
		/// </summary>
		public static void OpenMission( string fileName )
		{
			try
			{
				Objects.Mission mission = Objects.Mission.OpenMission( fileName );
				SetCurMission( mission );
			}
			catch( FileNotFoundException exc )
			{
				MessageBox.Show( exc.Message + ": " + exc.FileName, 
					"Error when opening file", 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error );
			}
			catch( FileLoadException exc )
			{
				MessageBox.Show( exc.Message + ": " + exc.FileName,
					"Error when opening file",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error );
			}
		}

        public static void CloseMission()
        {
            SetCurMission( null );
        }

        /// <summary>
        /// Re-sends the change notification without switching missions; nothing is sent when no
        /// mission is open.
        /// </summary>
        public static void UpdateMissionView()
        {
            if( Mission != null )
                DocumentManager2.Instance.UpdateViews( typeof( MissionSDI ), EventCurMissionChanged );
        }

        private static void SetCurMission( Objects.Mission mission )
        {
			// Reference comparison: passing the mission that is already current neither disposes
			// it nor notifies the views.
			bool wasChanged = (_mission != mission);

            if( wasChanged && _mission != null )
            {
                _mission.Dispose();
                // The command history is cleared together with the old mission, so no undo can
                // reach objects of a disposed mission.
                Root.Instance.CmdEnv.ClearAll();
            }

            _mission = mission;

			if( wasChanged )
				DocumentManager2.Instance.UpdateViews( typeof( MissionSDI ), EventCurMissionChanged );
        }
	}
}
