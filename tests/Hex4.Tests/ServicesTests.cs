/*
 * Tests the SBS networking client against a small HTTP server on the loopback address, and tests
 * the A/B test requirement validators. SbsServer keeps one resource with a version counter, which
 * it sends as a quoted ETag. Connect points the static defaults of SbsNetworking at the server and
 * Dispose puts the saved values back, so each server must be disposed before other code reads
 * those defaults. Requests are answered on a background thread while holding a lock on the server.
 * ChangeResource takes the same lock, so the version and the resource always change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting;
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Network;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void SbsServesAnUnchangedResourceFromItsRequestCache()
        {
            GameSession.Setup();
            // Disposing the server at the end of the block restores the static host and protocol
            // defaults that Connect overwrote.
            using (var server = new SbsServer("/config", "{\"levels\":4}"))
            {
                SbsNetworking sbs = server.Connect();
                // The first GET sends no If-None-Match header and gets the body back with ETag
                // "1".
                SbsResponse first = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));
                // The second GET sends "1" as If-None-Match and gets a 304 with an empty body.
                SbsResponse second = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));

                Assert.Equal(HttpStatusCode.OK, first.StatusCode);
                Assert.Equal(HttpStatusCode.NotModified, second.StatusCode);
                // The body here comes from the client's request cache, because the server sends
                // nothing with a 304.
                Assert.Equal("{\"levels\":4}", second.BodyString);
                // A missing header reads as null, so the list shows no ETag on the first request
                // and "1" on the second.
                Assert.Equal(new string[] { null, "\"1\"" }, server.ETagsReceived.ToArray());
                // The default cache is a file: a new client still holds the resource.
                SbsResponse third = server.Connect().SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));
                // This request is built by the first client's factory but sent by the new client,
                // whose cache still sends "1".
                Assert.Equal("{\"levels\":4}", third.BodyString);
                Assert.Equal(HttpStatusCode.NotModified, third.StatusCode);
            }
        }

        [Fact]
        public void SbsWriteRefusedForAStaleVersionIsSentAgainWithTheServersEtag()
        {
            GameSession.Setup();
            using (var server = new SbsServer("/save", "{\"stars\":1}"))
            {
                SbsNetworking sbs = server.Connect();
                // This GET leaves version 1 and its ETag in the client's cache.
                sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/save"));
                // The server moves to version 2 and the client is not told.
                server.ChangeResource("{\"stars\":2}");

                // The server treats only PUT as a write and only a write can get 412, so a SET
                // goes out as a PUT; here it carries If-Match "1" against version 2.
                SbsResponse refused = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.SET, "/save", "{\"stars\":3}"));
                // The retry sends "2", the ETag the server put on the 412 response, so the write
                // is accepted and the version becomes 3.
                SbsResponse written = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.SET, "/save", "{\"stars\":3}"));

                Assert.Equal(HttpStatusCode.PreconditionFailed, refused.StatusCode);
                Assert.Equal(HttpStatusCode.OK, written.StatusCode);
                Assert.Equal(new[] { null, "\"1\"", "\"2\"" }, server.ETagsReceived.ToArray());
                Assert.Equal("{\"stars\":3}", server.Resource);
                Assert.Equal("{\"stars\":3}", sbs.RequestCache.GetResource("/save"));
            }
        }

        [Fact]
        public void AbTestRequirementsHoldFromTheMinimumClientVersionOn()
        {
            // Passing no custom validators leaves only the defaults.
            var none = new Dictionary<string, ABTestRequirementValidator>();
            // The installed version is Application.version, 1.0.0.
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.0"), none));
            // The pre-release version 1.0.0-beta.2 counts as not above 1.0.0, so the requirement
            // holds.
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.0-beta.2"), none));
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.1"), none));
            // Every requirement in the list must hold: 0.9.0 passes, but 1.10 is above 1.0.0, so
            // the list fails.
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "0.9.0", "min_client_version", "1.10"), none));
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("country", "JP"), none));

            // A custom validator under a default key replaces the default, because 0.1.0 would
            // pass the default check.
            var custom = new Dictionary<string, ABTestRequirementValidator> { { "min_client_version", r => false } };
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "0.1.0"), custom));
        }

        /// <summary>
        /// Reads the arguments as key, value pairs. Each value is wrapped in a small JSON object so
        /// that it comes back as a string JSONNode. The value text is pasted into that JSON without
        /// escaping.
        /// </summary>
        static List<ABTestRequirement> Requirements(params string[] keysAndValues)
        {
            var requirements = new List<ABTestRequirement>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                JSONNode value = JSON.Deserialize("{\"value\":\"" + keysAndValues[i + 1] + "\"}")["value"];
                requirements.Add(new ABTestRequirement(keysAndValues[i], value));
            }
            return requirements;
        }

        /// <summary>
        /// SBS on this machine for one path: versions count up from 1 and are sent as ETags; a GET
        /// with the current one gets 304, a write with another one 412.
        /// </summary>
        sealed class SbsServer : IDisposable
        {
            readonly HttpListener _listener = new HttpListener();
            readonly string _path;
            readonly string _host;
            readonly string _settingsHost = SbsNetworking.REQUEST_HOST_DEFAULT;
            readonly string _settingsProtocol = SbsNetworking.REQUEST_PROTOCOL_DEFAULT;
            /// <summary>
            /// The version starts at 1, so the first ETag sent is "1".
            /// </summary>
            int _version = 1;

            public SbsServer(string path, string resource)
            {
                _path = path;
                Resource = resource;
                // Binding to port 0 lets the system pick a free port. The probe is stopped so that
                // HttpListener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                _host = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add("http://" + _host + "/");
                _listener.Start();
                // The thread is a background thread, so a blocked GetContext call does not keep
                // the process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Resource { get; private set; }

            /// <summary>
            /// Filled on the server thread, one entry per request, including requests to other
            /// paths.
            /// </summary>
            public List<string> ETagsReceived { get; } = new List<string>();

            /// <summary>
            /// The statics are set before the constructor runs, so the new client is built with
            /// this server's host.
            /// </summary>
            public SbsNetworking Connect()
            {
                SbsNetworking.REQUEST_PROTOCOL_DEFAULT = "http";
                SbsNetworking.REQUEST_HOST_DEFAULT = _host;
                return new SbsNetworking("hex4");
            }

            public void ChangeResource(string resource)
            {
                lock (this)
                {
                    Resource = resource;
                    _version++;
                }
            }

            void Serve()
            {
                // After Dispose closes the listener, GetContext throws HttpListenerException and
                // the thread ends.
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = _listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    lock (this)
                    {
                        Answer(context.Request, context.Response);
                    }
                }
            }

            /// <summary>
            /// The checks run in a fixed order: wrong path gives 404; a PUT whose If-Match differs
            /// from the current ETag gives 412; a PUT that matches stores the body and raises the
            /// version; a GET that matches gives 304; any other GET gets the body with 200. Every
            /// answer carries the current ETag. For example, at version 2 a PUT with "1" gets a 412
            /// with ETag "2".
            /// </summary>
            void Answer(HttpListenerRequest request, HttpListenerResponse response)
            {
                bool write = request.HttpMethod == "PUT";
                string etag = request.Headers[write ? "If-Match" : "If-None-Match"];
                ETagsReceived.Add(etag);
                string current = "\"" + _version + "\"";
                string body = string.Empty;
                if (request.Url.AbsolutePath != _path)
                {
                    response.StatusCode = 404;
                }
                else if (write && etag != current)
                {
                    response.StatusCode = 412;
                }
                else if (write)
                {
                    Resource = new StreamReader(request.InputStream).ReadToEnd();
                    _version++;
                    // Rebuilt so that the ETag in the reply names the version just written.
                    current = "\"" + _version + "\"";
                }
                else if (etag == current)
                {
                    response.StatusCode = 304;
                }
                else
                {
                    body = Resource;
                }
                response.Headers["ETag"] = current;
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
                // The 404, 412, 304 and write answers have empty bodies, so nothing is written for
                // them.
                if (bytes.Length > 0)
                {
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }

            public void Dispose()
            {
                SbsNetworking.REQUEST_PROTOCOL_DEFAULT = _settingsProtocol;
                SbsNetworking.REQUEST_HOST_DEFAULT = _settingsHost;
                _listener.Close();
            }
        }
    }
}
