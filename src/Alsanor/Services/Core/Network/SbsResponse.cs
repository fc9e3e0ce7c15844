using System.Net;

namespace Alsanor.Services.Core.Network
{
	/// <summary>
	/// What came back from SBS. Timestamp is the server's time as sent, Signature the server's
	/// signature of the response (empty for unsigned requests).
	/// </summary>
	public class SbsResponse
	{
		public HttpStatusCode StatusCode { get; set; }

		public string BodyString { get; set; }

		public string ETag { get; set; }

		public string Signature { get; set; }

		public string Timestamp { get; set; }
	}
}
