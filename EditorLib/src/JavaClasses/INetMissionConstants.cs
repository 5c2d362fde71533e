using System;

namespace Editor.JavaClasses
{
	/**
	 * Constants of INetMission.
	 */
	public static class INetMissionConstants
	{
		/**
		 * Serializable id for INetMissionConstants.
		 */
		public const long serialVersionUID = 1L;

		/**
		 * Type of the dead match.
		 */
		public const int TYPE_DM = 0;
		/**
		 * Type total.
		 */
		public const int TYPE_TOTAL = 1;
		/**
		 * Type of the attack/defend match.
		 */
		public const int TYPE_ATTACK_DEFEND = 0;
		/**
		 * Type of the capture the flag match.
		 */
		public const int TYPE_CAPTURE_THE_FLAG = 1;
		/**
		 * Type of the team play match.
		 */
		public const int TYPE_TEAM_PLAY = 2;
		/**
		 * Number, following the last type of the missions.
		 */
		public const int TYPE_COUNT = 3;

		/**
		 * Keyword for the attack/defend match.
		 */
		public const String sAttackDefend = "ATTACK_DEFEND";
		/**
		 * Keyword for the capture the flag match.
		 */
		public const String sCaptureTheFlag = "CTF";
		/**
		 * Keyword for the team play match.
		 */
		public const String sTeamPlay = "TEAM_PLAY";

		/**
		 * The world creation is made only on the client.
		 */
		public const int MAKE_ANY_CLIENT_SIDE = -559023410;
	}
}
