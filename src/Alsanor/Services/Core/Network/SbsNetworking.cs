/*
 * Sends SBS requests through HttpWebRequest and turns the replies into SbsResponse objects.
 * SendRequest checks credentials, NormalizeRequest adds the SBS id header, the signature and any
 * cached ETag, and Send is then repeated while ShouldRetry sees a 500 or 503. Send verifies
 * response signatures, stores good replies and ETags in the shared RequestCache, and fills 304
 * replies from it. The final response's server timestamp goes to ProcessResponseTimestamp, which
 * keeps the newest one.
 */
using System.IO;
using System.Net;
using System.Net.Security;
using System.Collections.Generic;
using System.Text;
using Alsanor.CoreServices.Utilities.RequestCache;
using Alsanor.Services.Authentication;
using Alsanor.Services.Extensions;
using Alsanor.ThreadSafe;
using Alsanor.Services.Core.Exceptions;
using Alsanor.Services.Core.Network.SSL;
using Alsanor.DeviceInfo;
using Dradeto.Alsanor.SDK.Logging;
using System;

namespace Alsanor.Services.Core.Network
{
	using Log = Dradeto.Alsanor.SDK.Logging.Log;
	/// <summary>
	/// This class is for internal use only. If you're looking to communicate via SBS, have a look at <see cref="SbsNetworkingService"/>
	/// </summary>
	public class SbsNetworking
	{
		/// <summary>
		/// Maximum retry requests count when receiving 500 or 503 status codes.
		/// </summary>
		public const int MAX_RETRIES = 3;

		/// <summary>
		/// Request timeout between 500/503 retries in seconds.
		/// </summary>
		public const int RETRY_REQUEST_TIMEOUT = 1;

		/// <summary>
		/// Default request timeout in seconds.
		/// </summary>
		public const int REQUEST_TIMEOUT_DEFAULT = 60;

		/// <summary>
		/// Cache DB file name.
		/// </summary>
		private static readonly string CACHE_DB_FILE = "wdkcache.3.db";

		/// <summary>
		/// Default SBS hostname.
		/// </summary>
		public static string REQUEST_HOST_DEFAULT = "api.sbs.example";

		/// <summary>
		/// Default SBS protocol;
		/// </summary>
		public static string REQUEST_PROTOCOL_DEFAULT = "https";

		/// <summary>
		/// Caches responses and ETags of SBS requests.
		/// </summary>
		public readonly RequestCache RequestCache;

		/// <summary>
		/// SBS identifier.
		/// </summary>
		private string SbsId;

		/// <summary>
		/// Timestamps start at their minimum so the first parsed server timestamp is always
		/// recorded; without a supplied cache, a SQLite-backed one is created on CACHE_DB_FILE.
		/// </summary>
		public SbsNetworking(string sbsId, RequestCache requestCache = null)
		{
			SbsId = sbsId;
			HttpAdapter = new SbsToHttpAdapter();
			RequestFactory = new SbsRequestFactory();
			LastResponseTimestamp = DateTime.MinValue;
			LastResponseDeviceTimeUtc = DateTime.MinValue;
			LastResponseBootTime = 0;
			RequestCache = requestCache ?? new RequestCache(new SQLiteStorageStrategy(CACHE_DB_FILE));
			Proxy.SetGlobalDefaultProxy();

			var certificateValidator = new SbsCertificateValidator();
			// Replaces the process-wide certificate callback: a certificate is accepted only when
			// the platform reports no SSL policy errors and the validator also accepts it.
			ServicePointManager.ServerCertificateValidationCallback =
				(sender, certificate, chain, errors) => errors == SslPolicyErrors.None && certificateValidator.IsCertificateValid(certificate);
		}

		/// <summary>
		/// Gets the instance of SbsToHttpAdapter component.
		/// </summary>
		public SbsToHttpAdapter HttpAdapter
		{
			get; private set;
		}

		/// <summary>
		/// Newest server timestamp seen so far, in UTC; it only moves forward.
		/// </summary>
		public DateTime LastResponseTimestamp
		{
			get; private set;
		}

		public DateTime LastResponseDeviceTimeUtc
		{
			get; private set;
		}

		/// <summary>
		/// Read together with LastResponseDeviceTimeUtc whenever LastResponseTimestamp advances, so
		/// all three describe the same moment.
		/// </summary>
		public long LastResponseBootTime
		{
			get; private set;
		}

		/// <summary>
		/// Gets the current request factory for creating SbsRequest.
		/// </summary>
		public SbsRequestFactory RequestFactory
		{
			get; private set;
		}
			
		/// <summary>
		/// Sends an SBS request to pre-set endpoint using HttpWebRequest. Retries on 500/503 responses
		/// and updates the last response timestamp.
		/// </summary>
		/// <param name="sbsRequest">SBS request to send.</param>
		public virtual SbsResponse SendRequest(SbsRequest sbsRequest)
		{
			SbsResponse sbsResponse = null;
			int numberRetries = 0;
			// Signing needs the device id, user id and password, so this check runs before
			// NormalizeRequest tries to sign.
			if (sbsRequest.UseSignature && UserContextIsInvalid(sbsRequest.UserContext))
			{
				throw new SbsCredentialsNotProvidedException("All SBS credentials must be set before attempting to sign a request - do you need to authenticate?");
			}

			// Runs once, before the retry loop, so every attempt reuses the same headers,
			// signature and ETag.
			NormalizeRequest(sbsRequest);

			// The counter is post-incremented, so ShouldRetry sees 0, 1, 2 and 3 on successive
			// failures; a request that keeps getting 500 or 503 is sent up to five times, and the
			// last response is returned.
			do
			{
				sbsResponse = Send(sbsRequest);
			} while (ShouldRetry(sbsResponse, numberRetries++));

			if (sbsResponse == null)
			{
				throw new SbsNetworkingRequestFailedException("Could not create SbsResponse");
			}
			ProcessResponseTimestamp(sbsResponse);

			return sbsResponse;
		}

		protected virtual void ProcessResponseTimestamp(SbsResponse response)
		{
			// update timestamp
			if (!String.IsNullOrEmpty(response.Timestamp))
			{
				// Parsed in the current culture and converted to UTC; an unparseable value makes
				// DateTime.Parse throw out of SendRequest.
				DateTime respTs = DateTime.Parse(response.Timestamp).ToUniversalTime();
				// An older or equal timestamp leaves all three recorded values untouched.
				if (LastResponseTimestamp < respTs)
				{
					LastResponseTimestamp = respTs;
					LastResponseDeviceTimeUtc = Time.UtcNow();
					LastResponseBootTime = BootTime.GetBootTime();
				}
			}
		}

		private bool ShouldRetry(SbsResponse sbsResponse, int numberRetries)
		{
			// A null response ends the loop, as does any other status code.
			return sbsResponse != null
			&& sbsResponse.StatusCode.In(500, 503)
				&& numberRetries <= MAX_RETRIES;
		}

		/// <summary>
		/// Checks if user context has missing items.
		/// </summary>
		/// <returns>True if user context is not set, false if it's valid.</returns>
		private bool UserContextIsInvalid(UserContext userContext)
		{
			return userContext == null
			|| userContext.device_id == null
			|| userContext.password == null
			|| userContext.user_id == null;
		}

		private SbsResponse Send(SbsRequest sbsRequest)
		{
			SbsResponse sbsResponse = null;

			try
			{
				// HttpWebRequest throws WebException for error statuses such as 304, 412, 428, 500
				// and 503, so this path handles successful replies only.
				sbsResponse = HttpAdapter.BuildSbsResponse(SendSbsRequest(sbsRequest));

				if (sbsRequest.UseSignature && !string.IsNullOrEmpty(sbsRequest.Signature))
				{
					// The expected signature is built from the response and the request's own
					// signature, keyed with the user's password.
					var scopeString = SbsSigningHandler.BuildSignedResponseString(sbsResponse, sbsRequest.Signature);
					var signature = SbsSigningHandler.BuildSignature(sbsRequest.UserContext.password, scopeString);
					if (string.IsNullOrEmpty(sbsResponse.Signature) || sbsResponse.Signature != signature)
					{
						// Caught by the general handler below and rethrown as
						// SbsNetworkingRequestFailedException carrying only its message.
						throw new SbsInvalidSignatureException(HttpAdapter.BuildRequestUrl(sbsRequest), sbsRequest.Body, sbsRequest.Signature);
					}
				}

				// Reached only after the signature check passes, so rejected responses are not
				// cached.
				RequestCache.Cache(sbsRequest, sbsResponse);
			}
			catch (WebException webException)
			{
				var response = webException.Response as HttpWebResponse;
				if (response != null)
				{
					sbsResponse = HttpAdapter.BuildSbsResponse(response);

					// For a SET rejected with 428 or 412, the response goes to
					// RequestCache.SetEtag; later NormalizeRequest calls read ETags from the same
					// cache.
					if (sbsRequest.Method == SbsRequestMethod.SET 
						&& (response.StatusCode.Is(428) || response.StatusCode.Is(412)))
					{
						RequestCache.SetEtag(sbsRequest, sbsResponse);
					}

					if (response.StatusCode.Is(304))
					{
						// A 304 carries no body, so the body cached for this path is substituted.
						sbsResponse.BodyString = RequestCache.GetResource(sbsRequest.Path);
					}
				}
				else
				{
					// No HTTP response at all, such as a DNS failure or timeout; this exception
					// leaves the method directly, not through the general catch below.
					throw new SbsNetworkingRequestFailedException(webException.Message);
				}
			}
			catch (Exception exception)
			{
				throw new SbsNetworkingRequestFailedException(exception.Message);
			}

			// Error responses from the WebException path are logged too, before ShouldRetry
			// inspects them.
			LogResponse(sbsResponse);

			return sbsResponse;
		}

		/// <summary>
		/// Overridable so a subclass can replace the actual HTTP call; the request is logged once
		/// per attempt.
		/// </summary>
		protected virtual HttpWebResponse SendSbsRequest(SbsRequest sbsRequest)
		{
			HttpWebRequest httpWebRequest = HttpAdapter.BuildHttpRequest(sbsRequest);
			LogRequest(sbsRequest);

			HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
			return httpWebResponse;
		}

		private void LogRequest(SbsRequest sbsRequest)
		{
			if (Log.MinSeverity <= Log.Severity.Info)
			{
				var stringBuilder = new StringBuilder();
				stringBuilder.AppendLine("SBS Request: " + sbsRequest.Method + " " + string.Format("{0}://{1}{2}", sbsRequest.Protocol, sbsRequest.Host, sbsRequest.Path));
				stringBuilder.AppendLine("Headers: ");
				foreach (KeyValuePair<string, string> header in sbsRequest.Headers)
				{
					stringBuilder.AppendLine(string.Format("{0}: {1}", header.Key, header.Value));
				}

				stringBuilder.Append("Body: ");
				stringBuilder.AppendLine(string.IsNullOrEmpty(sbsRequest.Body) ? "<EMPTY BODY>" : "\n" + sbsRequest.Body);
				Log.Info(stringBuilder.ToString());
			}
		}

		private void LogResponse(SbsResponse sbsResponse)
		{
			if (Log.MinSeverity <= Log.Severity.Info)
			{
				var stringBuilder = new StringBuilder();
				int statusCode = (int)sbsResponse.StatusCode;

				stringBuilder.AppendLine("SBS Response: " + statusCode + " " + sbsResponse.StatusCode);
				stringBuilder.AppendLine("Etag: " + (string.IsNullOrEmpty(sbsResponse.ETag) ? "<none>" : sbsResponse.ETag));
				stringBuilder.Append("Body: ");
				stringBuilder.AppendLine(string.IsNullOrEmpty(sbsResponse.BodyString) ? "<EMPTY BODY>" : "\n" + sbsResponse.BodyString);
				Log.Info(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// Mutates the request in place; SendRequest ignores the returned value.
		/// </summary>
		private SbsRequest NormalizeRequest(SbsRequest sbsRequest)
		{
			// An existing X-SBS-ID header is kept, and requests without a user context get none.
			if (!sbsRequest.Headers.ContainsKey("X-SBS-ID") && sbsRequest.UserContext != null)
			{
				sbsRequest.Headers.Add("X-SBS-ID", SbsId);
			}
			if (sbsRequest.UseSignature)
			{
				SbsSigningHandler.SignRequest(sbsRequest, SbsId);
			}

			// Holds the cached ETag for this path, not a path; an ETag already set on the request
			// takes precedence.
			var path = RequestCache.GetEtagForPath(sbsRequest.Path);
			if (path != null && sbsRequest.ETag == null)
			{
				sbsRequest.ETag = path;
			}

			return sbsRequest;
		}
	}
}
