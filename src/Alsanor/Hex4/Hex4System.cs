/*
 * Base class for systems here. After injection, Init builds an entity collection from the
 * component ids the subclass returns. Execute calls Process on each entity in the array fetched at
 * the start of the call. isEmpty reports whether that collection currently holds no entities,
 * which Phase uses to decide when to finish.
 */
using Entitas;
using strange.extensions.injector.api;

namespace Alsanor.Hex4 {

    public abstract class Hex4System : IHex4System {
        private EntityCollection _items;

        protected abstract int[] GetTypeIds();

        protected abstract void Process(Entity item);

        [Inject]
        public IEntityCache repo { get; set; }

        /// <summary>
        /// Must run after repo is injected and before Execute or isEmpty, since _items is only
        /// created here.
        /// </summary>
        [PostConstruct]
        public void Init() {
            int[] filter = GetTypeIds();
            _items = repo.GetCollection(filter);
        }

        public void Execute() {
            Entity[] entities = _items.GetEntities();
            for (int i = 0;i < entities.Length; i++) {
                Process(entities[i]);
            }
        }

        public bool isEmpty {
            get { return _items.isEmpty; }
        }
    }

}
