/*
 * Extension filters over entity arrays and lists that build a new result list and leave the input
 * untouched. With keeps entities that have components at all the given indices. Without keeps
 * entities that have none of them, so an entity holding only some of the indices passes neither
 * filter.
 */
using System.Collections.Generic;

namespace Entitas
{
	public static class EntityArrayExtension
    {
        public static List<Entity> With(this Entity[] entities, int[] indices)
        {
            var results = new List<Entity>();
            // Length is read once before the loop, and a null element throws as soon as its
            // methods are called.
            for(int i=0, iEnd=entities.Length; i < iEnd;i++)
            {
                var entity = entities[i];
                if (entity.HasComponents(indices))
                {
                    results.Add(entity);
                }
            }
            return results;
        }

        public static List<Entity> Without(this Entity[] entities, int[] indices)
        {
            var results = new List<Entity>();
            for (int i = 0, iEnd = entities.Length; i < iEnd; i++)
            {
                var entity = entities[i];
                if (!entity.HasAnyComponent(indices))
                {
                    results.Add(entity);
                }
            }
            return results;
        }

        /// <summary>
        /// The list overloads mirror the array ones and keep the input order in their results.
        /// </summary>
        public static List<Entity> With(this List<Entity> entities, int[] indices)
        {
            var results = new List<Entity>();
            for (int i = 0, iEnd = entities.Count; i < iEnd; i++)
            {
                var entity = entities[i];
                if (entity.HasComponents(indices))
                {
                    results.Add(entity);
                }
            }
            return results;
        }

        public static List<Entity> Without(this List<Entity> entities, int[] indices)
        {
            var results = new List<Entity>();
            for (int i = 0, iEnd = entities.Count; i < iEnd; i++)
            {
                var entity = entities[i];
                if (!entity.HasAnyComponent(indices))
                {
                    results.Add(entity);
                }
            }
            return results;
        }
    }
}
