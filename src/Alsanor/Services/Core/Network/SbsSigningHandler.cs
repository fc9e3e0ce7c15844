using System;
using System.Security.Cryptography;
using System.Text;

namespace Alsanor.Services.Core.Network
{
	/// <summary>
	/// HMAC-SHA256 signatures keyed by the user's password. A request signs its method, path,
	/// SBS id, user, device, time and body; the response must sign its status, the request's
	/// signature, its time and its body.
	/// </summary>
	public static class SbsSigningHandler
	{
		public static void SignRequest(SbsRequest sbsRequest, string sbsId)
		{
			var userContext = sbsRequest.UserContext;
			string timestamp = Alsanor.ThreadSafe.Time.EpochTime().ToString();
			sbsRequest.Headers["X-SBS-User-Id"] = userContext.user_id;
			sbsRequest.Headers["X-SBS-Device-Id"] = userContext.device_id;
			sbsRequest.Headers["X-SBS-Timestamp"] = timestamp;
			string scope = string.Join("\n", sbsRequest.Method.ToString(), sbsRequest.Path, sbsId, userContext.user_id, userContext.device_id, timestamp, sbsRequest.Body ?? string.Empty);
			sbsRequest.Signature = BuildSignature(userContext.password, scope);
			sbsRequest.Headers[SbsToHttpAdapter.SIGNATURE_HEADER] = sbsRequest.Signature;
		}

		public static string BuildSignedResponseString(SbsResponse sbsResponse, string requestSignature)
		{
			return string.Join("\n", ((int)sbsResponse.StatusCode).ToString(), requestSignature, sbsResponse.Timestamp ?? string.Empty, sbsResponse.BodyString ?? string.Empty);
		}

		public static string BuildSignature(string password, string scope)
		{
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(password)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(scope)));
			}
		}
	}
}
