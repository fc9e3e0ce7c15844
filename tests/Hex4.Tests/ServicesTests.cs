using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Alsanor.CoreServices.Unity3D.Alsanor.Services.ConfigService.ABTesting;
using Alsanor.Foundation.Json;
using Alsanor.InAppPurchase;
using Alsanor.Lambda.Control.Monad;
using Alsanor.Services.Core.Network;
using Alsanor.Services.Identity;
using Alsanor.ThreadSafe;
using Pitaya.Services;
using Promises;
using UnityEngine;
using Xunit;

namespace Hex4.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void OlderStoreLayerPurchaseFailsWhenTheGameServerRefusesTheReceipt()
        {
            GameSession.Boot();
            IStore store = Store.GetStore();
            var failures = new List<TransactionErrorCode>();
            string succeeded = null;
            bool loaded = false;
            store.ProductsLoadedEvent = (products, state) => loaded = true;
            // The game lets a transaction finish only once its server has validated the receipt.
            store.ShouldFinishTransactionEvent = transaction =>
            {
                var validation = new Deferred<bool>();
                PitayaService.Instance.ValidateReceipt(transaction.productId, transaction.transactionId, transaction.receiptInBase64, transaction.storeId.ToString(),
                    json => validation.Fulfill(JSON.Deserialize(json).GetInt("status", 0) == PitayaCode.HTTP_STATUE_OK_200));
                return validation.promise;
            };
            store.TransactionSucceededEvent = productId => succeeded = productId;
            store.TransactionFailedEvent = (productId, errorCode, message) => failures.Add(errorCode);
            store.TransactionDeferredEvent = productId => { };
            store.TransactionCancelledEvent = (productId, message) => { };

            store.Setup(new StoreInitData { productIds = new[] { "gem_pack_1", "gem_pack_2" } });
            GameSession.WaitFor(() => loaded, 2f);
            Assert.Equal(ProductQueryState.Success, store.queryState);
            Assert.Equal(2, store.products.Length);

            store.Purchase("gem_pack_1");
            GameSession.WaitFor(() => failures.Count > 0, 3f);

            Assert.Equal(new[] { TransactionErrorCode.ValidationError }, failures);
            Assert.Null(succeeded);
            Assert.DoesNotContain("gem_pack_1", PlayerPrefs.GetString(LegacyStore.VALIDATED_TRANSACTIONS_PREF_KEY));
        }

        [Fact]
        public void IdentityServiceSignsInTheLocalPlayerAndKnowsItAgainFromThePassbook()
        {
            GameSession.Setup();
            new GameObject("MainThreadComputationQueue").AddComponent<MainThreadComputationQueue>();

            Assert.Equal(IdentityResult.IdentityVerifiedFirstTime, SignIn());
            Assert.Contains("local-player", File.ReadAllText(Path.Combine(GameSession.DataPath, "Alsanor.Identity.Passbook.json")));
            // A new service reads the passbook the first one saved.
            Assert.Equal(IdentityResult.IdentityVerified, SignIn());
        }

        [Fact]
        public void SbsServesAnUnchangedResourceFromItsRequestCache()
        {
            GameSession.Setup();
            using (var server = new SbsServer("/config", "{\"levels\":4}"))
            {
                SbsNetworking sbs = server.Connect();
                SbsResponse first = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));
                SbsResponse second = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));

                Assert.Equal(HttpStatusCode.OK, first.StatusCode);
                Assert.Equal(HttpStatusCode.NotModified, second.StatusCode);
                Assert.Equal("{\"levels\":4}", second.BodyString);
                Assert.Equal(new string[] { null, "\"1\"" }, server.ETagsReceived.ToArray());
                // The default cache is a file: a new client still holds the resource.
                SbsResponse third = server.Connect().SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/config"));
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
                sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.GET, "/save"));
                server.ChangeResource("{\"stars\":2}");

                SbsResponse refused = sbs.SendRequest(sbs.RequestFactory.CreateRequest(SbsRequestMethod.SET, "/save", "{\"stars\":3}"));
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
            var none = new Dictionary<string, ABTestRequirementValidator>();
            // The installed version is Application.version, 1.0.0.
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.0"), none));
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.0-beta.2"), none));
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "1.0.1"), none));
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "0.9.0", "min_client_version", "1.10"), none));
            Assert.True(ABTestRequirementValidators.ValidateWithDefaults(Requirements("country", "JP"), none));

            var custom = new Dictionary<string, ABTestRequirementValidator> { { "min_client_version", r => false } };
            Assert.False(ABTestRequirementValidators.ValidateWithDefaults(Requirements("min_client_version", "0.1.0"), custom));
        }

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

        static IdentityResult SignIn()
        {
            Either<IdentityResult, IdentityConflict> result = null;
            var service = new IdentityService(new PassbookStateProvider(), new PrimaryIdentityProvider(new GameCenterIdentityProvider()),
                new List<IIdentityProvider>(), r => result = r, GameSession.DataPath);
            service.ValidateIdentities();
            // The passbook is saved on a worker thread; the answer comes back on a later frame.
            for (int i = 0; i < 300 && result == null; i++)
            {
                Thread.Sleep(10);
                Engine.Step(Hex4Example.Host.FrameTime);
            }
            Assert.NotNull(result);
            return result.From(r => r, conflict => IdentityResult.NoPrimaryIdentity);
        }

        /// <summary>
        /// The game's side of the identity service: a provider's passport seen before is verified,
        /// a new one is kept.
        /// </summary>
        class PassbookStateProvider : IStateProvider
        {
            public Either<IdentityResult, IdentityConflictWithContinuation> AssociatePrimaryIdentity(PassBook passbook, Identity identity)
            {
                if (identity == null)
                {
                    return Either.Success<IdentityResult, IdentityConflictWithContinuation>(IdentityResult.NoPrimaryIdentity);
                }
                Passport known = passbook.GetIdentityOf(identity.Passport.ProviderId).ValueOr(null);
                passbook.Add(identity.Passport);
                IdentityResult result = known == null ? IdentityResult.IdentityVerifiedFirstTime
                    : known.UserId == identity.Passport.UserId ? IdentityResult.IdentityVerified : IdentityResult.IdentityChanged;
                return Either.Success<IdentityResult, IdentityConflictWithContinuation>(result);
            }

            public Either<IdentityResult, IdentityConflictWithContinuation> AssociateSecondaryIdentity(PassBook passbook, Identity identity)
            {
                passbook.Add(identity.Passport);
                return Either.Success<IdentityResult, IdentityConflictWithContinuation>(IdentityResult.IdentityVerified);
            }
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
            int _version = 1;

            public SbsServer(string path, string resource)
            {
                _path = path;
                Resource = resource;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                _host = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add("http://" + _host + "/");
                _listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Resource { get; private set; }

            public List<string> ETagsReceived { get; } = new List<string>();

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
