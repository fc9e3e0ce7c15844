/*
 * Holds a reflected MethodInfo together with an object kept as its target.
 */
using System.Reflection;

namespace calmefen
{
    public class MethodInfoEx
    {
        public object       target;
        public MethodInfo   method;
    }
}
