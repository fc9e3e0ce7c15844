/*
 * Decides whether A/B test requirements are met by looking up a validator for each requirement's
 * key. Custom validators win over defaults that share a key. Requirements whose key has no
 * validator pass. The one default validator checks the running app's version against a minimum
 * semantic version, and a list passes only if every requirement does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Semver;

namespace Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting
{
    public static class ABTestRequirementValidators
    {
        /// <summary>
        /// When bundleVersion is given it is used instead of DeviceInfo.Bundle.version. The lambda
        /// captures it, so the version is read each time the validator runs, not when the
        /// dictionary is built.
        /// </summary>
        internal static Dictionary<string, ABTestRequirementValidator> BuildDefaults(string bundleVersion = null)
        {
            return new Dictionary<string, ABTestRequirementValidator>
            {
                {"min_client_version", (r) =>
                    {
                        var currentVersion = SemVersion.Parse(bundleVersion ?? DeviceInfo.Bundle.version);
                        var requiredVersion = SemVersion.Parse(r.Value.AsString());
                        // Passes when the current version is equal to or newer than the required
                        // one. For example, current 1.4.0 against required 1.3.2 gives a positive
                        // CompareTo, so the result is true.
                        return currentVersion.CompareTo(requiredVersion) >= 0;
                    }
                }
            };
        }
        
        internal static bool ValidateWith(ABTestRequirement req, Dictionary<string, ABTestRequirementValidator> defaultValidators, Dictionary<string, ABTestRequirementValidator> customValidators)
        {
            if(customValidators.ContainsKey(req.Key)) return customValidators[req.Key](req);
            if(defaultValidators.ContainsKey(req.Key)) return defaultValidators[req.Key](req);
            // A key with no custom or default validator counts as satisfied.
            return true;
        }

        internal static bool ValidateWith(List<ABTestRequirement> reqs, Dictionary<string, ABTestRequirementValidator> defaultValidators, Dictionary<string, ABTestRequirementValidator> customValidators)
        {
            // All stops at the first requirement that fails, and it returns true for an empty
            // list.
            return reqs.All(req => ValidateWith(req,defaultValidators, customValidators));
        }
        

        public static bool ValidateWithDefaults(List<ABTestRequirement> req, Dictionary<string, ABTestRequirementValidator> customValidators)
        {
            // Builds a fresh default set on each call, with no bundle version given, so the
            // device's bundle version is used.
            return ValidateWith(req, BuildDefaults(), customValidators);
        }
    }
}
