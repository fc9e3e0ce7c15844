/*
 * Subscribes an empty handler to the game-started signal on registration and unsubscribes it on
 * removal.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class GameContextMediator {
		[Inject]
		public ITutorial tutorial { get; set; }

		[Inject]
		public GameStartedSignal gameStarted { get; set; }


		public void OnRegister() {			
			gameStarted.AddListener (OnGameStarted);
		}

		void OnGameStarted() {
		}

		public void OnRemove() {
			gameStarted.RemoveListener (OnGameStarted);
		}

	}
} //namespace
