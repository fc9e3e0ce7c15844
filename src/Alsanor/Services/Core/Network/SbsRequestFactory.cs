using Alsanor.Services.Authentication;

namespace Alsanor.Services.Core.Network
{
	/// <summary>
	/// Builds requests for the SBS host and protocol set in SbsNetworking at the time of the call.
	/// A request made for a user is signed with that user's credentials.
	/// </summary>
	public class SbsRequestFactory
	{
		public SbsRequest CreateRequest(SbsRequestMethod method, string path, string body = null, UserContext userContext = null)
		{
			return new SbsRequest(SbsNetworking.REQUEST_PROTOCOL_DEFAULT, SbsNetworking.REQUEST_HOST_DEFAULT, method, path)
			{
				Body = body,
				UserContext = userContext,
				UseSignature = userContext != null
			};
		}
	}
}
