using Entitas;

namespace Alsanor.Hex4 {

    [Game, Input]
    public class DefaultComponent : IComponent
    {

        /// <summary>
        /// This default component is only designed to have an empty entity.
        /// </summary>
        private static readonly IComponent _instance = new DefaultComponent();

        /// <summary>
        /// A single shared instance; it holds no state, so any entity can reuse it.
        /// </summary>
        public static IComponent instance {
            get {
                return _instance;
            }
        }
    }
}
