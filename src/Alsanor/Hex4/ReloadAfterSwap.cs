/*
 * Re-adds every component id listed in the Reloadable stored under ReloadingAfterSwap. The marker
 * stays in place, so this repeats on each pass while it remains.
 */
namespace Alsanor.Hex4
{
	// does not own anything
	public class ReloadAfterSwap : Hex4System
	{
		public ReloadAfterSwap ()
		{
		}
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ReloadingAfterSwap };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var reloadable = item.GetComponent<Reloadable>(CId.ReloadingAfterSwap);
			foreach (var cId in reloadable.componentIdsToReload) {
				item.EnsureComponent(cId);
			}
		}
	}
}
