/*
 * Works the same way as ReloadAfterSwap, but keyed on ReloadingBeforeHandleItem: each listed
 * component id is ensured on the item, and the marker itself is left in place.
 */
namespace Alsanor.Hex4
{
	// doesn't own anything
	public class ReloadBeforeHandleItemSystem : Hex4System
	{
		public ReloadBeforeHandleItemSystem ()
		{
		}
		
		protected override int[] GetTypeIds()
		{
			return new int[] { CId.ReloadingBeforeHandleItem };
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var reloadable = item.GetComponent<Reloadable>(CId.ReloadingBeforeHandleItem);
			foreach (var cId in reloadable.componentIdsToReload) {
				item.EnsureComponent(cId);
			}
		}
	}
}
