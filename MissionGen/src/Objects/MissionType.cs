/*
 * Wraps one of four mission kinds, classifies it as single-player or multiplayer, and maps it to
 * localized display strings.
 */
using System;

namespace MissionGen.Objects
{
    public class MissionType
    {
        public enum Types { SINGLE_PLAYER_ATTACK, SINGLE_PLAYER_DEFEND, MULTIPLAYER_DEATHMATCH, MULTIPLAYER_ATTACK_DEFEND };

        private readonly Types _type;

        public MissionType(Types type)
        {
            _type = type;
        }

        /// <summary>
        /// The two SINGLE_PLAYER kinds give false and the two MULTIPLAYER kinds give true. A value
        /// outside the enum, such as an integer cast to Types, throws.
        /// </summary>
        public bool IsMP
        {
            get
            {
                switch (_type)
                {
                    case Types.SINGLE_PLAYER_ATTACK: return false;
                    case Types.SINGLE_PLAYER_DEFEND: return false;

                    case Types.MULTIPLAYER_DEATHMATCH: return true;
                    case Types.MULTIPLAYER_ATTACK_DEFEND: return true;

                    default: throw new InvalidOperationException("Unknown type " + _type);
                }
            }
        }

        public Types Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Depends only on IsMP, so both multiplayer kinds share one name, both single-player kinds
        /// share the other, and an unknown type throws through IsMP.
        /// </summary>
        public string LocTypeGameName
        {
            get
            {
                return (IsMP) ? (WW2WizardAdditionalLocalization.MissionType_TypeGameName_MP) :
                                (WW2WizardAdditionalLocalization.MissionType_TypeGameName_SP);
            }
        }

        /// <summary>
        /// Gives one localized string per kind and, like IsMP, throws for values outside the four
        /// listed.
        /// </summary>
        public string LocSpecificName
        {
            get
            {
                switch (_type)
                {
                    case Types.SINGLE_PLAYER_ATTACK: return WW2WizardAdditionalLocalization.MissionType_Specific_SP_Attack;
                    case Types.SINGLE_PLAYER_DEFEND: return WW2WizardAdditionalLocalization.MissionType_Specific_SP_Defend;

                    case Types.MULTIPLAYER_DEATHMATCH: return WW2WizardAdditionalLocalization.MissionType_Specific_MP_Deathmatch;
                    case Types.MULTIPLAYER_ATTACK_DEFEND: return WW2WizardAdditionalLocalization.MissionType_Specific_MP_AttackDefend;

                    default: throw new InvalidOperationException("Unknown type " + _type);
                }
            }
        }
    }
}
