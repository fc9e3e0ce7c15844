/*
 * Mutable boss state: current data and entity, action index and executed flag, stun and wake
 * flags, and hits taken while stunned.
 */
using Entitas;
using UnityEngine;
namespace Alsanor.Hex4
{
    public interface IBoss
    {
        BossData currentBossData { get; set; }
        Entity currentBoss { get; set; }

        int currentActionIndex { get; set; }

        bool executedAction { get; set; }

        bool isStunned { get; set; }
        bool isWake { get; set; }

        int hitNumInStunned { get; set; }
        
    }
}
