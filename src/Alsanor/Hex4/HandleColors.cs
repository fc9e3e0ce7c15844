/*
 * Base command that picks one color present on the board and calls HandleColor on each of its
 * cells. It dispatches FindSolvableColorsSignal with a fresh dictionary, with blocked items not
 * ignored. It keeps the injected color if that color is among the results, and otherwise replaces
 * it with a random one. It then copies that color's indices into the shared colorIndices list
 * before the per-index calls.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Alsanor.Utils;

namespace Alsanor.Hex4 {
	public abstract class HandleColors : Command {
		[Inject]
		public ReturnValue<ColorId> colorId { get; set; }

		[Inject]
		public List<int> colorIndices { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public FindSolvableColorsSignal findSolvableColors { get; set; }

		public override void Execute() {
			colorIndices.Clear();

			var result = new Dictionary<ColorId, IList<int>>();
			findSolvableColors.Dispatch(result, false);

			// With no colored cells, colorIndices stays empty and colorId is left unchanged.
			if (result.Count == 0) {
				return;
			}

			if (!result.ContainsKey(colorId.value)) {
				colorId.value = result.RandomKey();
			}

			var indices = result[colorId.value];
			colorIndices.AddRange(indices);

			foreach (var index in colorIndices) {
				HandleColor(index);
			}
		}

		protected abstract void HandleColor(int index);
	}
}
