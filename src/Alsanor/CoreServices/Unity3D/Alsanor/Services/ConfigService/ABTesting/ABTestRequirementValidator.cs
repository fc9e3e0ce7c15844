/*
 * Signature for a predicate that accepts or rejects one ABTestRequirement.
 */
namespace Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting
{
    public delegate bool ABTestRequirementValidator(ABTestRequirement r);
}
