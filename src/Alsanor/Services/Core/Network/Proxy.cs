using System.Net;

namespace Alsanor.Services.Core.Network
{
	public static class Proxy
	{
		/// <summary>
		/// Sends every WebRequest of the process through the proxy the system is set to use.
		/// </summary>
		public static void SetGlobalDefaultProxy()
		{
			WebRequest.DefaultWebProxy = WebRequest.GetSystemWebProxy();
		}
	}
}
