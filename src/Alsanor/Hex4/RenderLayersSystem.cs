namespace Alsanor.Hex4
{
	// doesn't own the view, so no additional components and no ownership flags
	public class RenderLayersSystem : Hex4System
	{
		public RenderLayersSystem ()
		{
		}

		/// <summary>
		/// Set before use: cid picks which layer component to draw, and typeIds chooses the
		/// entities.
		/// </summary>
		public int cid {get; set;}

		public int[] typeIds {get;set;}

		protected override int[] GetTypeIds()
		{
			return typeIds;
		}
		
		protected override void Process(Entitas.Entity item)
		{
			var comp = item.GetComponent<ViewComponent>(CId.ViewComponent);
			if (comp.view != null) {
				BoardItemLayer layer = item.GetComponent<BoardItemLayer>(cid);
				string spriteId = layer.spriteId;
				comp.view.UpdateLayer(layer.depth, spriteId, layer.id.ToString(), layer.cullingLayer);
				// item might be removed from scene
				if (spriteId == null) {
					item.RemoveComponent(cid);
				}
			}
			
			item.PreventComponent(CId.UpdateLayer);
		}
	}
}
