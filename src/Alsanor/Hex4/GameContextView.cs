/*
 * Scene entry point: on Start it builds a GameContext around this view and starts it, and it
 * exposes the debugger. It plays the BoardShine animation at game start unless editorActive is
 * set.
 */
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4 {
	public class GameContextView : MonoBehaviour {
		public GameObject boardShine;
		public DebugConnectorView debugger;

		public IDebugConnectorView debugView { get { return debugger; } }

		private void Start()
		{
			GameContext mvccontext = new GameContext(this);
			mvccontext.StartSync ();
		}

		public void OnGameStarted(bool editorActive) {
			if (boardShine != null && !editorActive) {
				boardShine.GetComponent<Animation> ().Play ("BoardShine");
			}
		}
	}
} //namespace
