/*
 * Wraps an EntityRepository sized by CId.count. It hands out pooled entities, returns entities to
 * the pool, and builds collections of the entities that have all the given component ids.
 */
using Entitas;


namespace Alsanor.Hex4
{
	public class EntityCache : IEntityCache
	{
		public EntityRepository repo { get; private set; }

		public EntityCache()
		{
		}

		[PostConstruct]
		public void Init()
		{
			// repo stays null until this runs, so every other member depends on it.
			repo = new EntityRepository( CId.count );
		}

		public Entity CreateEntity()
		{
			return repo.GetEntityFromPool();
		}

		public void DestroyEntity( Entity item )
		{
			repo.PushToPool(item);
		}

		public EntityCollection GetCollection( int[] typeIds )
		{
			var matcher = EntityMatcher.AllOf( typeIds );
			return repo.GetCollection( matcher );
		}
	}
}
