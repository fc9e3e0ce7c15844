/*
 * Maps effect ids to the EffectView entries assigned in the inspector, building the map once in
 * Awake and reading it through GetEffect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4 {
    public class EffectRegistry : MonoBehaviour {
        public EffectView[] effects;

        private Dictionary<EffectId, EffectView> _map = new Dictionary<EffectId, EffectView>();

        void Awake () {
            for (int i = 0; i < effects.Length; ++i) {
                var effect = effects [i];
                Log.Assert (!_map.ContainsKey (effect.id), "Duplicated entry in effect registry : " + effect.id);
                // On a duplicate id the assertion reports it, and this indexer write keeps the
                // later entry.
                _map [effect.id] = effect;
            }
        }

        public EffectView GetEffect (EffectId id) {
            EffectView instance = null;
            var defined = _map.ContainsKey (id);
            // An unknown id is reported by the assertion and returns null, so callers must handle
            // null.
            if (Log.Assert (defined, "Missing effect in registry " + id)) {
                instance = _map [id];
            }
            return instance;
        }
    }
}
