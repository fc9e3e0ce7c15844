using System.Collections.Generic;
using Alsanor.Services.Authentication;

namespace Alsanor.Services.Core.Network
{
	/// <summary>
	/// GET reads a resource; SET writes the request body to it (an HTTP PUT).
	/// </summary>
	public enum SbsRequestMethod
	{
		GET,
		SET
	}

	/// <summary>
	/// One call to SBS before it is turned into HTTP. ETag is the version the caller holds: GET
	/// sends it as If-None-Match, SET as If-Match.
	/// </summary>
	public class SbsRequest
	{
		public SbsRequest(string protocol, string host, SbsRequestMethod method, string path)
		{
			Protocol = protocol;
			Host = host;
			Method = method;
			Path = path;
			Headers = new Dictionary<string, string>();
		}

		public string Protocol { get; set; }

		public string Host { get; set; }

		public SbsRequestMethod Method { get; set; }

		public string Path { get; set; }

		public Dictionary<string, string> Headers { get; private set; }

		public string Body { get; set; }

		public string ETag { get; set; }

		public bool UseSignature { get; set; }

		public string Signature { get; set; }

		public UserContext UserContext { get; set; }
	}
}
