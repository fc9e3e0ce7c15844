/*
 * Build settings asset (environment type, app version, quality, channel) reached through a lazily
 * cached static instance.
 */
using UnityEngine;
using calmefen;

namespace Alsanor.Hex4
{
    public class BuildEnvironmentConfig : ScriptableObject
    {
        private static BuildEnvironmentConfig _current;

        public static BuildEnvironmentConfig current
        {
            get{
                if(_current == null)
                {
                    // Loaded once by name; a missing asset, or one of another type, yields null
                    // from the as-cast, so an instance with default fields is cached instead.
                    _current = ResourcesEx.LoadResourcesOrLocal("BuildEnvironmentConfig") as BuildEnvironmentConfig;
                    if(_current == null)
                    {
                        _current = new BuildEnvironmentConfig();
                    }
                }
                return _current;
            }
        }

        public BuildEnvironmentTypeId buildEnvironment;
        public string appVersion;
        public string quality;
        public string channel;
    }
}
