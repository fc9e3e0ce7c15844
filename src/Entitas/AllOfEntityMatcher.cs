/*
 * Matcher that accepts an entity only when it has components at every one of its indices.
 */
namespace Entitas
{
    public class AllOfEntityMatcher : AbstractEntityMatcher
    {
        public AllOfEntityMatcher(int[] indices) : base(indices)
        {
        }

        public override bool Matches(Entity entity)
        {
            return entity.HasComponents(indices);
        }

    }
}
