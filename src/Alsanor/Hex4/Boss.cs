/*
 * Holds per-fight boss state: the current boss entity and its data, the action index, and the
 * wake, stun and hit counters. Reset restores the defaults.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	class Boss : IBoss
	{
		public BossData currentBossData { get; set; }
		public Entitas.Entity currentBoss { get; set; }
		public int currentActionIndex { get; set; }
		public bool executedAction { get; set; }
		/// <summary>
		/// The stun flag is kept on BossView rather than in this object, and setting it to true
		/// also clears isWake.
		/// </summary>
		public bool isStunned 
		{
			get { return BossView.stunned; } 
			set 
			{
				BossView.stunned = value;
				if (value)
				{
					isWake = false;
				}
			}
		}
		public bool isWake { get; set; }

		public int hitNumInStunned { get; set; }

		[PostConstruct]
		public void Reset()
		{
			isWake = false;
			currentBossData = null;
			currentBoss = null;
			currentActionIndex = 0;
			executedAction = false;
			isStunned = false;
			hitNumInStunned = 0;
		}
	}
}
