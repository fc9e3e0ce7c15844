/*
 * Lists the five HTTP methods the network layer names.
 */
namespace Alsanor.Services.Core.Network
{
	public enum HttpMethod
	{
		GET,
		POST,
		PUT,
		HEAD,
		DELETE
	}

}
