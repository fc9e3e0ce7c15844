/*
 * Base for Facebook helpers that share one FacebookService and are driven by periodic Update
 * calls.
 */
namespace Alsanor.Hex4
{
    public abstract class FacebookSubService
    {
        protected readonly FacebookService _facebookService;

        protected FacebookSubService(FacebookService facebookService)
        {
            _facebookService = facebookService;
        }

        public abstract void Update(float currentTime);
    }
}
