/*
 * Base component that gives views lazy, cached access to the scene's sprite and effect registries,
 * found by tag, plus a helper that clones a prefab loaded through ResourcesEx.
 */
using System;
using UnityEngine;
using calmefen;

namespace Alsanor
{
    namespace Hex4
    {
        public class RegistryView : MonoBehaviour {
            private static SpriteRegistry _spriteRegistry;
            private static EffectRegistry _animationRegistry;

            public static SpriteRegistry spriteRegistry {
                get {
                    // The registry is looked up by tag only while the cache is empty. The cache is
                    // filled only when exactly one tagged object exists; otherwise it stays null
                    // and the search runs again on the next access.
                    if (_spriteRegistry == null) {
                        var objs = GameObject.FindGameObjectsWithTag("SpriteRegistry");
                        if (Log.Assert(objs.Length == 1, "Could not find SpriteRegistry")) {
                            _spriteRegistry = objs[0].GetComponent<SpriteRegistry>();
                        }
                    }
                    return _spriteRegistry;
                }
            }

            protected static EffectRegistry animationRegistry {
                get {
                    if (_animationRegistry == null) {
                        var objs = GameObject.FindGameObjectsWithTag("AnimationRegistry");
                        if (Log.Assert(objs.Length == 1, "Could not find AnimationRegistry")) {
                            _animationRegistry = objs[0].GetComponent<EffectRegistry>();
                        }
                    }
                    return _animationRegistry;
                }
            }

            /// <summary>
            /// Loads the prefab through ResourcesEx and returns a new instance cast to T, leaving
            /// the loaded prefab itself untouched.
            /// </summary>
            protected T CreateFromResources<T>(string resource) where T : UnityEngine.Object {
                var prefab = ResourcesEx.LoadResourcesOrLocal<T>(resource);
                var cloned = Instantiate(prefab) as T;
                return cloned;
            }
        }
    }
}
