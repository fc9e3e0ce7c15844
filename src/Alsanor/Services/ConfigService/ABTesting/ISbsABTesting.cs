
namespace Alsanor.Services.ConfigService.ABTesting
{
    // Interface is used in feature classes for abtesting information
    // Otherwise we would have to include the whole service just to set the trackingdata and abtest groups in the feature
    public interface ISbsABTesting
    {
        /// <summary>
        /// Both values are plain strings, and their format is left to the implementing service.
        /// </summary>
        string trackingData { get; }

        string abTestGroups { get; }
    }
}
