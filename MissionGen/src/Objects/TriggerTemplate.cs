/*
 * Builds a generated mission's init trigger by opening a single-player or multiplayer trigger
 * template into the owner's mission trigger document and putting a block of SET variable lines in
 * front of that template's "init" trigger text. The variables come from the owner's MissionInfo
 * win conditions and mission type. Multiplayer attack-defend missions also get the attacking and
 * defending alliances from the owner's MPAreaGenerator. These owner values are read only when
 * Generate runs.
 */
using System;
using MissionEditor.Objects;
using MissionEditor.TriggerEditor;
using MissionGen.Objects.Generators;
using System.Text;

namespace MissionGen.Objects {
    public class TriggerTemplate {
        public TriggerTemplate(MissionGenerator owner) {
            _owner = owner;
        }

        /// <summary>
        /// SinglePlayerMode picks both the template file and the options block, so the two always
        /// match.
        /// </summary>
        public void Generate() {
            string triggerFileName;
            string initOptionsText;
            if(_owner.SinglePlayerMode) {
                triggerFileName = _triggerFileNameSP;
                initOptionsText = InitOptionsTextSP;
            } else {
                triggerFileName = _triggerFileNameMP;
                initOptionsText = InitOptionsTextMP;
            }

            _owner.Mission.TriggerDoc.Open(triggerFileName);
            Trigger trigger = _owner.Mission.TriggerDoc.GetTrigger("init");
            // By this point the template has already been opened into the mission's trigger
            // document.
            if(trigger == null) {
                throw new ApplicationException("Trigger init not found");
            }

            // Prepending puts the variable settings ahead of the template's own init text.
            trigger.Text = initOptionsText + trigger.Text;
        }

        /// <summary>
        /// Single-player appends fixed army numbers and rectangle names after the common lines.
        /// </summary>
        private string InitOptionsTextSP {
            get {
                StringBuilder optionsBuilder = new StringBuilder();
                optionsBuilder.AppendLine(InitOptionsTextCommon);
                optionsBuilder.AppendLine("SET @@army = 1");
                optionsBuilder.AppendLine("SET @@enemy_army = 2");
                optionsBuilder.AppendLine("SET @@retreate_rect = \"_Retreate_Rect\"");
                optionsBuilder.AppendLine("SET @@ac_rect = \"A1\"");

                return optionsBuilder.ToString();
            }
        }

        private string InitOptionsTextMP {
            get {
                MissionInfo missionInfo = _owner.MissionInfo;
                MPAreaGenerator mpAreaGenerator = _owner.MPAreaGenerator;

                StringBuilder optionsBuilder = new StringBuilder();
                optionsBuilder.AppendLine(InitOptionsTextCommon);
                // Only attack-defend gets alliance lines, so deathmatch receives the common block
                // alone.
                if(MissionType.Types.MULTIPLAYER_ATTACK_DEFEND == missionInfo._missionType.Type) {
                    optionsBuilder.AppendLine("SET @@ally_attack = " + mpAreaGenerator.MPAreaAttack.Alliance);
                    optionsBuilder.AppendLine("SET @@ally_defend = " + mpAreaGenerator.MPAreaDefend.Alliance);
                }

                return optionsBuilder.ToString();
            }
        }

        private string InitOptionsTextCommon {
            get {
                MissionInfo missionInfo = _owner.MissionInfo;
                WinConditions winConditions = missionInfo._winConditions;

                StringBuilder optionsBuilder = new StringBuilder();
                optionsBuilder.AppendLine("SET @@timer = " + winConditions._timeLimitInSeconds);
                optionsBuilder.AppendLine("SET @@action = " + ActionValue);
                optionsBuilder.AppendLine("SET @@destroyInfantry = " + GetBooleanValue(winConditions._destroyInfantry));
                optionsBuilder.AppendLine("SET @@destroyVehicle = " + GetBooleanValue(winConditions._destroyVehicles));
                optionsBuilder.AppendLine("SET @@captureFlag = " + GetBooleanValue(winConditions._captureTheFlag));
                optionsBuilder.AppendLine("SET @@captureZone = " + GetBooleanValue(winConditions._captureZone));

                return optionsBuilder.ToString();
            }
        }

        /// <summary>
        /// Any mission type not listed throws, and the exception passes out of Generate.
        /// </summary>
        private string ActionValue {
            get {
                switch(_owner.MissionInfo._missionType.Type) {
                case MissionType.Types.MULTIPLAYER_ATTACK_DEFEND:
                    return "\"ATTACK_DEFEND\"";
                case MissionType.Types.MULTIPLAYER_DEATHMATCH:
                    return "\"DEATHMATCH\"";
                case MissionType.Types.SINGLE_PLAYER_ATTACK:
                    return "\"ATTACK\"";
                case MissionType.Types.SINGLE_PLAYER_DEFEND:
                    return "\"DEFEND\"";
                }

                throw new InvalidOperationException("Unknown value " + _owner.MissionInfo._missionType.Type);
            }
        }

        /// <summary>
        /// The trigger lines use the uppercase words TRUE and FALSE.
        /// </summary>
        private string GetBooleanValue(bool value) {
            if(value) {
                return "TRUE";
            }

            return "FALSE";
        }

        /// <summary>
        /// These relative paths go unchanged to TriggerDoc.Open.
        /// </summary>
        private const string _triggerFileNameSP = @"triggertemplates\sp_trigger.ini";
        private const string _triggerFileNameMP = @"triggertemplates\mp_trigger.ini";

        private readonly MissionGenerator _owner;
    }
}
