/*
 * Plays each queued PlaySound once its delay runs out. The delay drops by the tick delta on every
 * pass, and at zero or below the sound plays at a fixed volume and the component is removed.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	// doesn't own anything
	public class PlaySoundSystem : Hex4System
	{
		public PlaySoundSystem ()
		{
		}
		
		[Inject]
		public IAudioService audioService{ get; set; }

		[Inject]
		public ITimeTicker timeTicker{ get; set; }

		protected override int[] GetTypeIds()
		{
			return new int[] { CId.PlaySound };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var playSound = item.GetComponent<PlaySound>(CId.PlaySound);

			playSound.delay -= timeTicker.delta;
			if (playSound.delay > 0f) {
				return;
			}

			audioService.Play(playSound.audioId, volume: 0.26f);
			
			item.RemoveComponent(CId.PlaySound);
		}
	}
}
