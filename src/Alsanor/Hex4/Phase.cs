/*
 * Runs an ordered list of systems once per Update while running, and finishes one update after a
 * pass leaves every system's collection empty. Systems live in a linked list and run in the order
 * they were added. Enter records the phase type and starts the phase. Finish does nothing here, so
 * subclasses can override it.
 */
using System.Collections.Generic;
using Entitas;

namespace Alsanor.Hex4 {
    public class Phase : IPhase {

        protected LinkedList<IHex4System> _systems = new LinkedList<IHex4System>();
        protected bool _shouldFinish = false;

        public PhaseType phseType {
            get;
            set;
        }

        public bool isRunning {
            get;
            private set;
        }

        public IPhase Add(IHex4System system) {
            _systems.AddLast(system);
            return this;
        }

        public IPhase Remove(IHex4System system) {
            _systems.Remove(system);
            return this;
        }

        public virtual void Enter(PhaseType type) {
            phseType = type;
            Start();
        }

        public virtual void Start() {
            isRunning = true;
        }

        public virtual void Update() {
            if (isRunning) {
                Run();
            }
        }

        /// <summary>
        /// Finishing is deferred: when a pass empties every collection, _shouldFinish is set, and
        /// the next Run calls Finish instead of running the systems. A phase with no systems never
        /// finishes this way.
        /// </summary>
        protected virtual void Run() {
            if (_shouldFinish) {
                _shouldFinish = false;
                Finish();
            } else {
                foreach (IEntitySystem item in _systems) {
                    item.Execute();
                }

                if (_systems.Count > 0 && IsEmpty()) {
                    _shouldFinish = true;
                }
            }
        }

        /// <summary>
        /// Stop only pauses Update; it leaves _shouldFinish as it is.
        /// </summary>
        public virtual void Stop() {
            isRunning = false;
        }

        public virtual void Finish() {
        }

        /// <summary>
        /// Returns true only when every system's collection is empty, and stops at the first one
        /// that is not.
        /// </summary>
        protected bool IsEmpty() {
            bool isEmpty = true;
            foreach (IHex4System item in _systems) {
                if (!item.isEmpty) {
                    isEmpty = false;
                    break;
                }
            }
            return isEmpty;
        }
    }
}
