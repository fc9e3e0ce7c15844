/*
 * Tears down a running game. It releases the game and pause mediators and the level model from
 * injection, marks the game unloaded, detaches the frame update and clears the phases. It then
 * hides the tutorial, unbinds cross-context signals, clears the asset-bundle manager and destroys
 * every scene object tagged Game.
 */
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class RemoveGame : Command {

		[Inject]
		public UnbindCrossContextSignal unbindCrossContext { get; set; }

		[Inject]
		public IGame game { get; set; }

		[Inject]
		public IGamePhases phases { get; set; }

		[Inject]
		public IGameFrameUpdate gameFrameUpdate { get; set; }

		[Inject]
		public IUIState uiState { get; set; }

		[Inject]
		public ITickService tickService { get; set; }

		[Inject]
		public HideTutorialSignal hideTutorial { get; set; }

		public override void Execute() {

			UninjectMediator();
			UninjectLevelModel();

			game.loaded = false;

			ClearGamePhases();

			hideTutorial.Dispatch();

			unbindCrossContext.Dispatch();

			GameObjectAndAssetBundleManager.Instance.Clear();

			GameObject[] gameObjects = GameObject.FindGameObjectsWithTag( "Game" );
			foreach( GameObject gameObject in gameObjects ) {
				GameObject.Destroy( gameObject );
			}
		}

		/// <summary>
		/// Unhooking from the tick service before nulling the queue and phases stops frame updates
		/// from running against them.
		/// </summary>
		void ClearGamePhases() {
			tickService.onFrameUpdate -= gameFrameUpdate.OnGameFrameUpdate;
			gameFrameUpdate.commandQueue = null;
			gameFrameUpdate.phases = null;
			phases.Clear();
		}

		/// <summary>
		/// OnRemove runs on each mediator before it is uninjected.
		/// </summary>
		void UninjectMediator() {
			GameMediator_UGUI.Instance.OnRemove();
			GamePauseMediator_UGUI.Instance.OnRemove();
			injectionBinder.injector.Uninject(GameMediator_UGUI.Instance);
			injectionBinder.injector.Uninject(GamePauseMediator_UGUI.Instance);
		}

		void UninjectLevelModel() {
			Prineza.LevelModelInstance.Instance.OnUnInjected();
			injectionBinder.injector.Uninject(Prineza.LevelModelInstance.Instance);
		}
	}
}
