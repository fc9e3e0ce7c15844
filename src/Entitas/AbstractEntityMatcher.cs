/*
 * Base class for matchers that test an entity against a set of component indices. The indices
 * constructor drops duplicate indices and precomputes a hash from the concrete type's hash and the
 * indices. GetHashCode returns that hash, and Equals uses it to reject quickly before comparing
 * the indices. Subclasses supply only Matches. The parameterless constructor leaves the indices
 * null and the hash zero.
 */
using System.Linq;

namespace Entitas
{
    public abstract class AbstractEntityMatcher : IEntityMatcher
    {
        private readonly int[] _indices;
        private readonly int _hash;

        protected AbstractEntityMatcher()
        {
        }

        protected AbstractEntityMatcher(int[] indices)
        {
            _indices = new System.Collections.Generic.HashSet<int>(indices).ToArray();
            int hash = GetType().GetHashCode();
            for (int i = 0, indicesLength = _indices.Length; i < indicesLength; i++)
            {
                // XOR makes the hash independent of index order: for indices 2 and 5 the hash is
                // typeHash ^ 1954 ^ 4885 ^ 1994.
                hash ^= _indices[i] * 977;
            }
            hash ^= _indices.Length * 997;
            _hash = hash;
        }

        public int[] indices { get { return _indices; } }

        public abstract bool Matches(Entity entity);

        public override bool Equals(object obj)
        {
            if (obj == this)
            {
                return true;
            }

            // Requiring the exact same type keeps matchers of different subclasses unequal even
            // when they hold the same indices.
            if (obj == null || obj.GetType() != GetType())
                return false;

            if (obj.GetHashCode() == GetHashCode())
            {
                var obj2 = (AbstractEntityMatcher)obj;
                if (_indices.Length != obj2._indices.Length)
                {
                    return false;
                }
                // Indices are compared position by position, in the order they are stored.
                for (int i = 0; i < _indices.Length; i++)
                {
                    if (_indices[i] != obj2._indices[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return _hash;
        }

        public override string ToString()
        {
            string indicesString = string.Empty;
            for (int i = 0, indicesLength = _indices.Length; i < indicesLength; i++)
            {
                indicesString += _indices[i] + ", ";
            }

            if (indicesString != string.Empty)
            {
                // Strips the trailing separator, so indices 1 and 3 print as AllOfEntityMatcher(1,
                // 3).
                indicesString = indicesString.Substring(0, indicesString.Length - ", ".Length);
            }

            return string.Format("{0}({1})", GetType().Name, indicesString);
        }
    }
}
