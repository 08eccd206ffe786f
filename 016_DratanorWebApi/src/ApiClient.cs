/*
 * Wraps a licensing and telemetry web service behind static async methods that share one
 * HttpClient rooted at a fixed base address. Each method builds a query string or form body, sends
 * it, reads the body as text and, on a non-success status, throws ResponseErrorException carrying
 * the status, the parsed JSON (or null) and the raw text. Transport failures surfaced as
 * HttpRequestException become ServerConnectionException. Authenticate yields the bearer token that
 * PersistentGrant needs, so it must be called first. A shared static flag, set when the log or
 * action-metric endpoints answer 503, makes those two senders stop quietly for the rest of the
 * process.
 */
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web;
using System.Threading.Tasks;
using System.Reflection;

namespace Dratanor.WebApi
{
    public class ApiClient
    {
        /// <summary>
        /// Filled by Json.NET from the version-check response body; the JSON member names are
        /// matched to these properties without regard to case.
        /// </summary>
        public class CheckVersionResult
        {
            public bool IsUpToDate { get; set; }
            public string LinkX64 { get; set; }
            public string LinkX86 { get; set; }
            public string NewVersion { get; set; }
            public string ReleaseTrack { get; set; }
        }

        /// <summary>
        /// The query-string methods build their URL by appending a path to this base's string form,
        /// which keeps the slash after the host, so paths are written without a leading slash.
        /// </summary>
        private const string URL = "https://api.licensing.example/";
        private const string SOFTWARE_ID = "YOUR_SOFTWARE_ID";

        /// <summary>
        /// One client serves every request and is never disposed; methods that need a header build
        /// their own request message rather than changing its defaults.
        /// </summary>
        private static readonly HttpClient s_client;
        /// <summary>
        /// Checked only by SendLog and SendActionMetric and set only on a 503 from them; nothing in
        /// this class clears it.
        /// </summary>
        private static bool s_suspendDataTransfer;

        /// <summary>
        /// Runs once, before any request is sent through the shared client.
        /// </summary>
        static ApiClient()
        {
            // Adds TLS 1.1 and 1.2 to the process-wide protocol set without removing protocols
            // already enabled, so other code in the process is affected as well.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            s_client = new HttpClient();
            s_client.BaseAddress = new Uri(URL);
        }

        private static string GetVersion()
        {
            return Regex.Replace(
                Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                @"([0-9]+)\.([0-9]+)\.([0-9]+)\.([0-9]+)", "$1.$2.$3");
        }

        /// <summary>
        /// Returns a Json.NET token, or null for null or empty text or for text that is not valid
        /// JSON, so the error paths can always build an exception without a second failure.
        /// </summary>
        private static dynamic TryParseJson(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;
            try
            {
                return JsonConvert.DeserializeObject(content);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>
        /// Exchanges a token through a form POST to the "token" endpoint and returns the access
        /// token the server issues; PersistentGrant then sends it as a bearer header.
        /// </summary>
        public static async Task<AuthenticationIdentity> Authenticate(string token)
        {
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("grant_type", "token"),
                new KeyValuePair<string, string>("token", token),
            });


            dynamic o = null;

            HttpResponseMessage response;
            try
            {
                response = await s_client.PostAsync("token", content);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            // The body is read and parsed before the status check, so error responses carry the
            // parsed JSON into the exception. A non-JSON body parses to null.
            string responseContent = await response.Content.ReadAsStringAsync();
            o = TryParseJson(responseContent);

            if (!response.IsSuccessStatusCode)
                throw new ResponseErrorException("Authenticate", response, o, responseContent);

            // If the success body is not JSON, o is null here and the dynamic member access throws
            // instead of returning an identity.
            return new AuthenticationIdentity((string)o.access_token);
        }

        /// <summary>
        /// Asks the server whether a partial-password token has been validated yet; callers can
        /// call this repeatedly until the status changes.
        /// </summary>
        public static async Task<IAutoLoginResult> CheckAutoLogin(PartialPasswordToken token)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/account/check-auto-login");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["token"] = token.Token;
            // ParseQueryString's collection URL-encodes the values when turned back into text, so
            // tokens with reserved characters survive the trip.
            builder.Query = query.ToString();
            string url = builder.ToString();


            dynamic o = null;

            HttpResponseMessage response;
            try
            {
                response = await s_client.GetAsync(url);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            o = TryParseJson(responseContent);

            if (!response.IsSuccessStatusCode)
                throw new ResponseErrorException("CheckAutoLogin", response, o, responseContent);

            // Only the exact status "validated" yields a result holding the server's new token;
            // any other status, including a missing one, yields the not-valid result.
            return o.status == "validated" ? new ValidAutoLoginResult((string)o.token) : (IAutoLoginResult)new NotValidAutoLoginResult();
        }

        /// <summary>
        /// Sends the trimmed assembly version with the software id and email; the server decides
        /// whether it is current and which download links and release track to offer.
        /// </summary>
        public static async Task<CheckVersionResult> CheckVersion(string email)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/version/check");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["softwareId"] = SOFTWARE_ID;
            query["versionId"] = GetVersion();
            query["email"] = email;
            builder.Query = query.ToString();
            string url = builder.ToString();


            dynamic o = null;

            HttpResponseMessage response;
            try
            {
                response = await s_client.GetAsync(url);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            // Unlike most methods here, the body is parsed loosely only on failure; on success it
            // goes straight into the typed result.
            if (!response.IsSuccessStatusCode)
            {
                o = TryParseJson(responseContent);
                throw new ResponseErrorException("CheckVersion", response, o, responseContent);
            }

            return JsonConvert.DeserializeObject<CheckVersionResult>(responseContent);
        }

        /// <summary>
        /// Requests a trial license and returns a partial-password token, the same type
        /// RequestEmailLogin returns.
        /// </summary>
        public static async Task<PartialPasswordToken> CreateTrialLicense(string email, string firstName, string lastName)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/license/create-trial-license");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["email"] = email;
            query["firstName"] = firstName;
            query["lastName"] = lastName;
            builder.Query = query.ToString();
            string url = builder.ToString();


            // This try also covers reading the body, so a transport failure while reading becomes
            // ServerConnectionException too.
            try
            {
                HttpResponseMessage response = await s_client.GetAsync(url);
                string responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    dynamic o = TryParseJson(responseContent);

                    throw new ResponseErrorException("CreateTrialLicense", response, o, responseContent);
                }

                return JsonConvert.DeserializeObject<PartialPasswordToken>(responseContent);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }
        }

        /// <summary>
        /// Needs the identity from Authenticate. The local machine fingerprint is sent as a query
        /// value and also copied into the result, so the returned grant is tied to this machine.
        /// </summary>
        public static async Task<PersistentGrantResult> PersistentGrant(AuthenticationIdentity identity)
        {
            string fingerprint = Dratanor.Licensing.MachineIdentification.Version2.Fingerprint;

            var builder = new UriBuilder(s_client.BaseAddress + "v2/license/persistent-grant");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["fingerprint"] = fingerprint;
            builder.Query = query.ToString();
            string url = builder.ToString();

            // A fresh request message is needed on each call because the bearer header belongs to
            // this request only and a sent message cannot be reused.
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", identity.AccessToken);


            dynamic o = null;

            HttpResponseMessage response;
            try
            {
                response = await s_client.SendAsync(request);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            o = TryParseJson(responseContent);

            if (!response.IsSuccessStatusCode)
                throw new ResponseErrorException("PersistentGrant", response, o, responseContent);

            // The server supplies email, key and name; the fingerprint is the locally computed
            // value, not one echoed back.
            return new PersistentGrantResult((string)o.email, fingerprint, (string)o.key, (string)o.name);
        }

        /// <summary>
        /// Asks the server to email a login link and returns the token whose status CheckAutoLogin
        /// can later query.
        /// </summary>
        public static async Task<PartialPasswordToken> RequestEmailLogin(string emailAddress)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/account/request-email-login");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["email"] = emailAddress;
            builder.Query = query.ToString();
            string url = builder.ToString();



            HttpResponseMessage response;
            try
            {
                response = await s_client.GetAsync(url);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                dynamic o = TryParseJson(responseContent);

                // Failure here raises AutoLoginException rather than ResponseErrorException. The
                // null-conditional access leaves the message null when the body was not JSON.
                throw new AutoLoginException((string)o?.Message);
            }

            return JsonConvert.DeserializeObject<PartialPasswordToken>(responseContent);

        }

        /// <summary>
        /// Does nothing once a 503 from this endpoint or from SendLog has set the suspend flag.
        /// </summary>
        public static async Task SendActionMetric(Guid action, string eventTime, string sessionId, string user)
        {
            if (s_suspendDataTransfer)
                return;

            var content = new FormUrlEncodedContent(new Dictionary<string, string>{
                { "softwareId",  SOFTWARE_ID},
                { "action",  action.ToString() },
                { "eventTime", eventTime },
                { "sessionId", sessionId },
                { "user", user },
            });

            try
            {
                HttpResponseMessage response = await s_client.PostAsync("v2/grunt-metric/actionmetric", content);
                string responseContent = await response.Content.ReadAsStringAsync();
                // Parsed before the status check even though it is only used on failure; a
                // non-JSON body yields null here.
                dynamic o = TryParseJson(responseContent);

                if (!response.IsSuccessStatusCode)
                {
                    // A 503 suspends this method and SendLog for later calls, but the current call
                    // still throws.
                    if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                        s_suspendDataTransfer = true;

                    throw new ResponseErrorException("SendActionMetric", response, o, responseContent);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

        }

        /// <summary>
        /// Posts feedback as multipart form data; the email part is left out when email is null,
        /// and the screenshot is attached only when the feedback returns a stream.
        /// </summary>
        public static async Task SendFeedback(Feedback feedback, string email, Version version)
        {
            var content = new MultipartFormDataContent();
            content.Add(new StringContent(feedback.Comment), "comment");
            content.Add(new StringContent(feedback.Type), "type");
            // Sends the full version passed in by the caller, not the three-part form from
            // GetVersion.
            content.Add(new StringContent(version.ToString()), "version");
            if (email != null)
                content.Add(new StringContent(email), "email");

            Stream screenshotStream = feedback.GetScreenshotStream();
            if (screenshotStream != null)
            {
                var streamContent = new StreamContent(screenshotStream);
                streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                // The screenshot goes as a binary file part with a fixed file name, whatever the
                // stream holds.
                streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("file")
                {
                    FileName = "User submitted PowerPoint screenshot"
                };
                content.Add(streamContent, "screenshot");
            }

            HttpResponseMessage response;
            try
            {
                response = await s_client.PostAsync("v2/feedback/add", content);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            // The body is read only when the status signals failure, since a successful response
            // is ignored.
            if (!response.IsSuccessStatusCode)
            {
                string responseContent = await response.Content.ReadAsStringAsync();
                dynamic o = TryParseJson(responseContent);

                throw new ResponseErrorException("SendFeedback", response, o, responseContent);
            }
        }

        /// <summary>
        /// Unlike SendActionMetric and SendLog, this sender does not check the suspend flag and
        /// keeps sending after a 503.
        /// </summary>
        public static async Task SendGruntMetric(string date, string user)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>{
                { "date",  date },
                { "user", user },
            });

            try
            {
                HttpResponseMessage response = await s_client.PostAsync("v2/grunt-metric/gruntmetric", content);

                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    dynamic o = TryParseJson(responseContent);

                    throw new ResponseErrorException("SendGruntMetric", response, o, responseContent);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }
        }

        /// <summary>
        /// Silently skipped once the suspend flag is set. A null user is replaced with "unknown"
        /// before sending.
        /// </summary>
        public static async Task SendLog(string summary, string body, string stacktrace, string user, string architecture)
        {
            if (s_suspendDataTransfer)
                return;

            if (user == null)
                user = "unknown";

            var content = new FormUrlEncodedContent(new Dictionary<string, string>{
                { "softwareId", SOFTWARE_ID },
                { "versionId", GetVersion() },
                { "architecture", architecture },
                { "summary", summary },
                { "body", body },
                { "stacktrace", stacktrace },
                { "user", user },
            });

            HttpResponseMessage response;
            try
            {
                response = await s_client.PostAsync("v2/log/add", content);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            dynamic o = TryParseJson(responseContent);

            // A 503 sets the shared flag, so later calls to this method and SendActionMetric
            // return without sending.
            if (!response.IsSuccessStatusCode)
            {
                if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                    s_suspendDataTransfer = true;

                throw new ResponseErrorException("SendLog", response, o, responseContent);
            }
        }

        /// <summary>
        /// Posts one form describing the Office and Windows setup; like SendGruntMetric, it ignores
        /// the suspend flag.
        /// </summary>
        public static async Task SendPowerPointMetric(
            string date,
            string gruntVersion,
            string powerPointVersion,
            string user,
            string windowsVersionNumber,
            string locale,
            string decimalSeparator,
            string groupSeparator,
            string fingerPrint,
            Dictionary<string, string> fingerPrintData)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>{
                { "date", date },
                { "gruntVersion", gruntVersion },
                { "powerPointVersion", powerPointVersion },
                { "user", user },
                { "windowsVersionNumber", windowsVersionNumber },
                { "locale", locale },
                { "decimalSeparator", decimalSeparator },
                { "groupSeparator", groupSeparator },
                { "fingerPrint", fingerPrint },
                { "fingerPrintData", JsonConvert.SerializeObject(fingerPrintData) }
            });

            try
            {
                HttpResponseMessage response = await s_client.PostAsync("v2/grunt-metric/powerpointmetric", content);

                if (!response.IsSuccessStatusCode)
                {
                    string responseContent = await response.Content.ReadAsStringAsync();
                    dynamic o = TryParseJson(responseContent);

                    throw new ResponseErrorException("SendPowerPointMetric", response, o, responseContent);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

        }

        /// <summary>
        /// Records the chosen release track for an email and fingerprint pair through a GET; a
        /// successful reply's body is read but not used.
        /// </summary>
        public static async Task SetReleaseTrack(string email, string fingerprint, string releaseTrack)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/account/set-release-track");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["email"] = email;
            query["fingerprint"] = fingerprint;
            query["releaseTrack"] = releaseTrack;
            builder.Query = query.ToString();
            string url = builder.ToString();


            try
            {
                HttpResponseMessage response = await s_client.GetAsync(url);
                string responseContent = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    dynamic o = TryParseJson(responseContent);

                    throw new ResponseErrorException("SetReleaseTrack", response, o, responseContent);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }
        }

        /// <summary>
        /// Checks a license for an email and machine fingerprint against this software id and
        /// version.
        /// </summary>
        public static async Task<ILicenseResult> ValidateLicense(string email, string fingerprint)
        {
            var builder = new UriBuilder(s_client.BaseAddress + "v2/license/validate");
            var query = HttpUtility.ParseQueryString(builder.Query);
            query["softwareId"] = SOFTWARE_ID;
            query["email"] = email;
            query["versionId"] = GetVersion();
            query["fingerprint"] = fingerprint;
            builder.Query = query.ToString();
            string url = builder.ToString();


            dynamic o = null;

            HttpResponseMessage response;
            try
            {
                response = await s_client.GetAsync(url);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerConnectionException();
            }

            string responseContent = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(responseContent))
            {
                // Parsed directly rather than through TryParseJson, so a body that is not valid
                // JSON throws JsonReaderException here, before the status is checked.
                o = JsonConvert.DeserializeObject(responseContent);
            }

            if (!response.IsSuccessStatusCode)
                throw new ResponseErrorException("ValidateLicense", response, o, responseContent);

            // Only the status "license" yields a valid result, built from the license text, two
            // numeric time fields read as long, a signature and a suspended flag; any other status
            // yields the invalid result.
            return o.status == "license"
                ? new ValidLicenseResult((string)o.license, (long)o.validUntil, (long)o.renewBefore, (string)o.signature, (bool)o.suspended)
                : (ILicenseResult)new InvalidLicenseResult();
        }
    }
}
