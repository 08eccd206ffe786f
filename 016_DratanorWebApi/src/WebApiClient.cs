/*
 * Each public method hands Send a lambda that builds its HttpRequestMessage, through Get and Url
 * for query strings, Post for JSON bodies, or an inline form or multipart body. When a result is
 * expected it also passes the JsonTypeInfo that the typed Send overload deserializes the body
 * with. The lambda only runs inside Send, so every call builds a fresh request message. The
 * untyped Send reads the whole body as text before it checks the status, so error exceptions can
 * carry it. The constructor configures the shared HttpClient once, and Dispose disposes that
 * client.
 */
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Dratanor.WebApi.Models.Ai;
using Dratanor.WebApi.Models.Configurations;
using Dratanor.WebApi.Models.Converters;
using Dratanor.WebApi.Models.Metrics;
using Dratanor.WebApi.Models.RemoteResources;
using Dratanor.WebApi.Models.RemoteResources.Primitives;
using Dratanor.WebApi.Models.UserGuide;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace Dratanor.WebApi
{
    /// <summary>
    /// The web API client over one HttpClient, against the base URL the configuration names. Like
    /// ApiClient, transport failures become ServerConnectionException and non-success statuses
    /// ResponseErrorException, except RequestEmailLogin, which throws AutoLoginException. Bodies are
    /// read and written through ModelJsonContext.
    /// </summary>
    public sealed class WebApiClient : IWebApiClient, IDisposable
    {
        /// <summary>
        /// Sent as the softwareId parameter by CheckVersion, GetLicense and SendLog.
        /// </summary>
        private const string SOFTWARE_ID = "YOUR_SOFTWARE_ID";

        private static readonly ModelJsonContext s_json = ModelJsonContext.Default;

        private readonly HttpClient _client;

        public WebApiClient(HttpClient client, string apiBaseUrl, string apiKey)
        {
            // The constructor changes BaseAddress and the default headers on this instance;
            // HttpClient refuses a new BaseAddress once it has sent a request, so a client already
            // in use makes this throw.
            _client = client ?? throw new ArgumentNullException(nameof(client));
            // A trailing slash makes relative paths such as "token" resolve under the base URL.
            _client.BaseAddress = new Uri(apiBaseUrl.EndsWith("/") ? apiBaseUrl : apiBaseUrl + "/");
            // Every request from this client carries the key, PersistentGrant's included.
            _client.DefaultRequestHeaders.Add("X-Api-Key", apiKey);
        }

        public void Dispose() => _client.Dispose();

        /// <summary>
        /// Posts a form body to the token path relative to the base address; the token value is
        /// form-encoded, not put in the URL.
        /// </summary>
        public Task<AuthenticationIdentity> Authenticate(string token)
            => Send(nameof(Authenticate), () => new HttpRequestMessage(HttpMethod.Post, "token")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "token", ["token"] = token })
            }, s_json.AuthenticationIdentity);

        /// <summary>
        /// The response body must be a JSON date string for the DateTime metadata to read it.
        /// </summary>
        public Task<DateTime> AvailabilityCheck()
            => Send(nameof(AvailabilityCheck), () => Get("v2/availability"), s_json.DateTime);

        public Task<AutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
            => Send(nameof(CheckAutoLogin), () => Get("v2/account/check-auto-login", ("token", token.Token)), s_json.AutoLoginResult);

        /// <summary>
        /// A null architecture, email or fingerprint is left out of the query by Url.
        /// </summary>
        public Task<IVersionResult> CheckVersion(string fingerprint, ReleaseVersion version, string architecture, string email)
            => Send(nameof(CheckVersion), () => Get("v2/version/check", ("softwareId", SOFTWARE_ID), ("versionId", version.ToString()),
                ("architecture", architecture), ("email", email), ("fingerprint", fingerprint)), s_json.IVersionResult);

        /// <summary>
        /// The untyped Send returns Task&lt;string&gt;, passed on as a plain Task, so the body is
        /// dropped once the status has been checked.
        /// </summary>
        public Task CreateReaderLicense(string email, string fingerprint)
            => Send(nameof(CreateReaderLicense), () => Get("v2/license/create-reader-license", ("email", email), ("fingerprint", fingerprint)));

        public Task<PartialPasswordToken> CreateToolsLicense(string email)
            => Send(nameof(CreateToolsLicense), () => Get("v2/license/create-tools-license", ("email", email)), s_json.PartialPasswordToken);

        /// <summary>
        /// Names left null are dropped from the query by Url, so the server then sees only the
        /// e-mail.
        /// </summary>
        public Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName = null, string lastName = null)
            => Send(nameof(CreateTrialLicense), () => Get("v2/license/create-trial-license", ("email", email), ("firstName", firstName), ("lastName", lastName)),
                s_json.PartialPasswordToken);

        /// <summary>
        /// The resource type is sent as its integer value, whereas SetReleaseTrack sends its enum's
        /// name.
        /// </summary>
        public Task<RemoteResourceQueryResult> FindRemoteResources(string email, ReleaseVersion version, string fingerprint, string searchTerm, RemoteResourceType resourceType)
            => Send(nameof(FindRemoteResources), () => Get("v2/remote-resource/find", ("email", email), ("versionId", version.ToString()), ("fingerprint", fingerprint),
                ("searchTerm", searchTerm), ("resourceType", ((int)resourceType).ToString())), s_json.RemoteResourceQueryResult);

        /// <summary>
        /// Returns the generated slide as JSON text. A server that answers with the deprecated format
        /// no longer generates slides for this version.
        /// </summary>
        public async Task<string> GenerateSlide(string email, ReleaseVersion version, string fingerprint, SlideGenerationModel model, string state, string data)
        {
            var request = new SlideGenerationRequest(email, fingerprint, version, model, state, data);
            // Post serializes the request through the ISlideGenerationRequest metadata, and the
            // response is read through the ISlideGenerationResponse metadata.
            var response = await Send(nameof(GenerateSlide), () => Post("v2/ai/generate-slide", request, s_json.ISlideGenerationRequest), s_json.ISlideGenerationResponse)
                .ConfigureAwait(false);
            // Only a SlideGenerationResponse yields its Result; any other response type, and a
            // null response, throw NotSupportedException.
            return response is SlideGenerationResponse generated
                ? generated.Result
                : throw new NotSupportedException("The server no longer generates slides for this version");
        }

        public Task<ConfigurationResult> GetConfigurations(string email, string fingerprint, ReleaseVersion version)
            => Send(nameof(GetConfigurations), () => Get("v2/configuration", ("email", email), ("fingerprint", fingerprint), ("versionId", version.ToString())),
                s_json.ConfigurationResult);

        public Task<LicenseResult> GetLicense(string email, string fingerprint, ReleaseVersion version)
            => Send(nameof(GetLicense), () => Get("v2/license", ("softwareId", SOFTWARE_ID), ("email", email), ("fingerprint", fingerprint), ("versionId", version.ToString())),
                s_json.LicenseResult);

        public Task<RemoteResourceResult> GetRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier)
            => Send(nameof(GetRemoteResource), () => Get("v2/remote-resource", ("email", email), ("versionId", version.ToString()), ("fingerprint", fingerprint),
                ("identifier", identifier)), s_json.RemoteResourceResult);

        public Task<UserGuideResult> GetUserGuide(string email, string fingerprint, ReleaseVersion version)
            => Send(nameof(GetUserGuide), () => Get("v2/user-guide", ("email", email), ("fingerprint", fingerprint), ("versionId", version.ToString())), s_json.UserGuideResult);

        public Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity, string fingerprint)
            => Send(nameof(PersistentGrant), () =>
            {
                // Per request, so the bearer token does not leak into the client's other calls.
                var request = Get("v2/license/persistent-grant", ("fingerprint", fingerprint));
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", identity.AccessToken);
                return request;
            }, s_json.PersistentGrantResult);

        /// <summary>
        /// Each consumed id becomes its own consumed field after email and fingerprint, so three
        /// ids give five pairs in all.
        /// </summary>
        public Task ReportUserGuide(string email, string fingerprint, string[] consumed)
            => Send(nameof(ReportUserGuide), () => new HttpRequestMessage(HttpMethod.Post, "v2/user-guide/report")
            {
                Content = new FormUrlEncodedContent(new[] { KeyValuePair.Create("email", email), KeyValuePair.Create("fingerprint", fingerprint) }
                    .Concat(consumed.Select(id => KeyValuePair.Create("consumed", id))))
            });

        /// <summary>
        /// Only the server's message is kept when it refuses, as ApiClient.RequestEmailLogin does.
        /// </summary>
        public Task<PartialPasswordToken> RequestEmailLogin(string emailAddress)
            => Send(nameof(RequestEmailLogin), () => Get("v2/account/request-email-login", ("email", emailAddress)), s_json.PartialPasswordToken,
                (_, content) => new AutoLoginException(ReadMessage(content)));

        public Task<PartialPasswordToken> RequestTokenLogin(string email, string fingerprint)
            => Send(nameof(RequestTokenLogin), () => Get("v2/account/request-token-login", ("email", email), ("fingerprint", fingerprint)), s_json.PartialPasswordToken);

        /// <summary>
        /// The identifying values go into the query string, and the metadata dictionary alone forms
        /// the form body.
        /// </summary>
        public Task ScoreRemoteResource(string email, ReleaseVersion version, string fingerprint, string identifier, IDictionary<string, string> metadata)
            => Send(nameof(ScoreRemoteResource), () => new HttpRequestMessage(HttpMethod.Post, Url("v2/remote-resource/score", ("email", email),
                ("versionId", version.ToString()), ("fingerprint", fingerprint), ("identifier", identifier)))
            {
                // A null dictionary makes FormUrlEncodedContent throw ArgumentNullException inside
                // Send, which catches only HttpRequestException and so passes it on unchanged.
                Content = new FormUrlEncodedContent(metadata)
            });

        /// <summary>
        /// Multipart upload; the screenshot is optional and e-mail is left out when null.
        /// </summary>
        public Task SendFeedback(Feedback feedback, string email, ReleaseVersion version)
            => Send(nameof(SendFeedback), () =>
            {
                // Comment, type and version are always sent; only the e-mail and the screenshot
                // are conditional.
                var content = new MultipartFormDataContent
                {
                    { new StringContent(feedback.Comment), "comment" },
                    { new StringContent(feedback.Type), "type" },
                    { new StringContent(version.ToString()), "version" },
                };
                if (email != null)
                    content.Add(new StringContent(email), "email");

                var screenshot = feedback.GetScreenshotStream();
                if (screenshot != null)
                {
                    var streamContent = new StreamContent(screenshot);
                    streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    // Sent as a file part with a fixed file name and a generic binary content
                    // type.
                    content.Add(streamContent, "screenshot", "User submitted PowerPoint screenshot");
                }

                return new HttpRequestMessage(HttpMethod.Post, "v2/feedback/add") { Content = content };
            });

        /// <summary>
        /// Pairs whose value is null are dropped before encoding; user alone defaults to unknown,
        /// so it is always sent along with softwareId and versionId.
        /// </summary>
        public Task SendLog(string body, string stacktrace, ReleaseVersion version, string? summary = null, string? user = null, string? architecture = null, string? sessionId = null, string? logType = null, string? clientId = null)
            => Send(nameof(SendLog), () => new HttpRequestMessage(HttpMethod.Post, "v2/log/add")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["softwareId"] = SOFTWARE_ID, ["versionId"] = version.ToString(), ["body"] = body, ["stacktrace"] = stacktrace,
                    ["summary"] = summary, ["user"] = user ?? "unknown", ["architecture"] = architecture, ["sessionId"] = sessionId,
                    ["logType"] = logType, ["clientId"] = clientId,
                }.Where(pair => pair.Value != null))
            });

        /// <summary>
        /// The release track is sent by its enum name.
        /// </summary>
        public Task SetReleaseTrack(string email, string fingerprint, ReleaseTrackType releaseTrack)
            => Send(nameof(SetReleaseTrack), () => Get("v2/account/set-release-track", ("email", email), ("fingerprint", fingerprint), ("releaseTrack", releaseTrack.ToString())));

        public Task StartTrial(string email, string fingerprint)
            => Send(nameof(StartTrial), () => Get("v2/license/start-trial", ("email", email), ("fingerprint", fingerprint)));

        public Task TrackSoftwareMetric(ISoftwareMetric softwareMetric)
            => Send(nameof(TrackSoftwareMetric), () => Post("v2/metric/track", softwareMetric, s_json.ISoftwareMetric));

        /// <summary>
        /// Skips null values and escapes each value, not the names, with Uri.EscapeDataString.
        /// Example: (a, "x y&amp;z") and (b, null) give path?a=x%20y%26z; with every value null the
        /// result ends in a bare question mark.
        /// </summary>
        private static string Url(string path, params (string Name, string? Value)[] query)
            => path + "?" + string.Join("&", query.Where(q => q.Value != null).Select(q => q.Name + "=" + Uri.EscapeDataString(q.Value!)));

        /// <summary>
        /// A call with no pairs gets the path unchanged, while a call whose pairs are all null
        /// still goes through Url and gets the trailing question mark.
        /// </summary>
        private static HttpRequestMessage Get(string path, params (string Name, string? Value)[] query)
            => new(HttpMethod.Get, query.Length == 0 ? path : Url(path, query));

        /// <summary>
        /// The body is UTF-8 JSON written with the given metadata.
        /// </summary>
        private static HttpRequestMessage Post<T>(string path, T value, JsonTypeInfo<T> typeInfo)
            => new(HttpMethod.Post, path)
            {
                Content = new StringContent(JsonSerializer.Serialize(value, typeInfo), Encoding.UTF8, "application/json")
            };

        private static string? ReadMessage(string content)
        {
            try
            {
                // TryGetProperty matches the name case-sensitively, so only a property spelt
                // Message is read; text that is not JSON yields null through the catch.
                return JsonDocument.Parse(content).RootElement.TryGetProperty("Message", out var message) ? message.GetString() : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Text that does not fit the type throws JsonException to the caller; a body of the JSON
        /// literal null gives null for reference types despite the non-nullable result.
        /// </summary>
        private async Task<T> Send<T>(string requestName, Func<HttpRequestMessage> request, JsonTypeInfo<T> typeInfo,
            Func<HttpResponseMessage, string, Exception>? error = null)
            => JsonSerializer.Deserialize(await Send(requestName, request, error).ConfigureAwait(false), typeInfo)!;

        private async Task<string> Send(string requestName, Func<HttpRequestMessage> request, Func<HttpResponseMessage, string, Exception>? error = null)
        {
            HttpResponseMessage response;
            try
            {
                // Only HttpRequestException is translated; a timeout's TaskCanceledException, or
                // an exception thrown by the request factory, passes through unchanged.
                response = await _client.SendAsync(request()).ConfigureAwait(false);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException(ex);
            }

            // Read before the status check, so the error factory and ResponseErrorException both
            // receive the body.
            string content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                // A method's error factory takes the place of ResponseErrorException; should it
                // return null, the ?? falls back to the default exception.
                throw error?.Invoke(response, content) ?? new ResponseErrorException(requestName, response, content);
            }

            return content;
        }
    }
}
