/*
 * CompanionTypeId names each companion skill type. Each member has an explicit value, because
 * configs store the type as a skill_type number and a renumbered member would load the wrong
 * skill.
 */
namespace Alsanor.Hex4
{
    /// <summary>
    /// Companion skill types; skill configs store them as skill_type ints, so the values are fixed.
    /// </summary>
    public enum CompanionTypeId
    {
        BombClassic = 0,
        ColorChanger = 1,
        ColorCollect = 2,
        ColorLimiter = 3,
        ColumnBurster = 4,
        /// <summary>
        /// This member is not S_ActivateForceRocket, which has the value 23, so the two values must
        /// stay distinct.
        /// </summary>
        S_ActivateForceRocket_5 = 5,
        InstaBomb = 6,
        Magneto = 7,
        S_BombBoss = 8,
        S_ActivateBomb = 9,
        S_ActivateCannon_R = 10,
        S_ActivateCrossLine = 11,
        S_ActivateDDBomb = 12,
        S_ActovateDoubleBomb = 13,
        S_ActivateForceBomb = 14,
        S_ActivateForceRowBullet = 15,
        S_ActivateSuperBlackHole = 16,
        Snake = 17,
        Snake_Up_Down = 18,
        StarDroid = 19,
        S_ReplaceBomb = 20,
        RowBurster = 21,
        S_ActivateRocket = 22,
        S_ActivateForceRocket = 23,
        S_ReplaceRoundBlueGem = 24,
        S_ReplaceColumnBlueGem = 25,
        S_ReplaceQuestion = 26,
        S_ReplaceChar = 27,
        S_ReplaceBomb_R3_S3 = 28,
        S_ReplaceCliber = 29,
        S_ReplaceRainBomb = 30,
        S_ReplaceRainBomb_R = 31,
        S_ReplaceTriLine = 32,
        S_ReplaceStarDroid = 33,
    }
}
