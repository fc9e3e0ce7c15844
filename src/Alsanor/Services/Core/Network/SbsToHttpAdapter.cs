/*
 * Converts SbsRequests into HttpWebRequests and HTTP responses back into SbsResponses.
 * BuildHttpRequest joins the URL, maps SET to PUT, copies the headers and the ETag precondition,
 * then writes the body, so signing must happen before it runs.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Alsanor.Services.Core.Network
{
	/// <summary>
	/// Turns SbsRequests into HttpWebRequests and HTTP responses back into SbsResponses.
	/// </summary>
	public class SbsToHttpAdapter
	{
		public const string SIGNATURE_HEADER = "X-SBS-Signature";

		public string BuildRequestUrl(SbsRequest sbsRequest)
		{
			return string.Format("{0}://{1}{2}", sbsRequest.Protocol, sbsRequest.Host, sbsRequest.Path);
		}

		public HttpWebRequest BuildHttpRequest(SbsRequest sbsRequest)
		{
			var httpWebRequest = (HttpWebRequest)WebRequest.Create(BuildRequestUrl(sbsRequest));
			httpWebRequest.Method = (sbsRequest.Method == SbsRequestMethod.SET ? HttpMethod.PUT : HttpMethod.GET).ToString();
			// The default is in seconds and Timeout takes milliseconds.
			httpWebRequest.Timeout = SbsNetworking.REQUEST_TIMEOUT_DEFAULT * 1000;
			// Only the headers present now are copied; later changes to the SbsRequest do not
			// reach the HttpWebRequest.
			foreach (var header in sbsRequest.Headers)
			{
				httpWebRequest.Headers[header.Key] = header.Value;
			}
			if (sbsRequest.ETag != null)
			{
				httpWebRequest.Headers[sbsRequest.Method == SbsRequestMethod.GET ? "If-None-Match" : "If-Match"] = sbsRequest.ETag;
			}
			// Opening the request stream fixes the headers, so this step must come after every
			// header is set. GET never sends a body.
			if (sbsRequest.Method != SbsRequestMethod.GET && sbsRequest.Body != null)
			{
				byte[] body = Encoding.UTF8.GetBytes(sbsRequest.Body);
				httpWebRequest.ContentType = "application/json";
				// This is the UTF-8 byte count, not the character count: "é" counts as two.
				httpWebRequest.ContentLength = body.Length;
				using (Stream stream = httpWebRequest.GetRequestStream())
				{
					stream.Write(body, 0, body.Length);
				}
			}
			return httpWebRequest;
		}

		public SbsResponse BuildSbsResponse(HttpWebResponse httpWebResponse)
		{
			// The response stays open: the caller still reads its status.
			using (var reader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
			{
				// A header the response lacks gives null, for example a missing Date leaves
				// Timestamp null.
				return new SbsResponse
				{
					StatusCode = httpWebResponse.StatusCode,
					BodyString = reader.ReadToEnd(),
					ETag = httpWebResponse.Headers["ETag"],
					Signature = httpWebResponse.Headers[SIGNATURE_HEADER],
					Timestamp = httpWebResponse.Headers["Date"]
				};
			}
		}
	}
}
