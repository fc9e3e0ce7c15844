/*
 * Reads the build environment from a BuildEnvironmentConfig resource the first time type is read,
 * then serves the cached value.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public static class BuildEnvironmentService
    {
        static bool _checkedRessources;
        static BuildEnvironmentTypeId _type = BuildEnvironmentTypeId.Zero;

        public static BuildEnvironmentTypeId type
        {
            get
            {
                if (!_checkedRessources)
                {
                    // The flag is set before loading, so a failed read is not retried and type
                    // stays Zero for the rest of the run.
                    _checkedRessources = true;
                    try
                    {
                        BuildEnvironmentConfig config = calmefen.ResourcesEx.LoadResourcesOrLocal<BuildEnvironmentConfig>("BuildEnvironmentConfig");
                        _type = config.buildEnvironment;
                        Log.Info("BUILD ENVIRONMENT : " + _type);
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error("BUILD ENVIRONMENT : COULD NOT READ FROM RESOURCES " + ex, string.Empty);
                    }
                }

                return _type;
            }
        }
    }
}
