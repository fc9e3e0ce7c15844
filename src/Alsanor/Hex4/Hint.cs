/*
 * Holds the suggested move and the entities highlighted for it; Reset clears the list but leaves
 * suggestedMove unchanged.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4
{
	public class Hint : IHint
	{
		public Hint()
		{
			hintedItems = new List<Entity>();
		}

		public PossibleMove suggestedMove { get; set; }
		public IList<Entity> hintedItems { get; set; }

		[PostConstruct]
		public void Reset()
		{
			hintedItems.Clear();
		}
	}
}
