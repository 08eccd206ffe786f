/*
 * Fetches this machine's licence result from the web API and turns it into a licence message for
 * the state machine. Run sends the e-mail address, the fingerprint and the running program's
 * release version; a reply becomes a result message, and a connection failure becomes the error
 * message.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Asks the web API for the user's licence on this machine.
    /// </summary>
    public sealed class FetchLicenseUnitLicenseEffect : ILicenseEffect<IWebApiClient, IEnvironment>
    {
        public FetchLicenseUnitLicenseEffect(string fingerprint, string emailAddress)
        {
            // Both values are required, so a null fails here at construction and not later inside
            // Run.
            this.Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
        }

        public string EmailAddress
        {
            get;
        }

        public string Fingerprint
        {
            get;
        }

        /// <summary>
        /// An unreachable server gives the error result, so the licence held before the fetch stays.
        /// </summary>
        public async Task<ILicenseMessage> Run(IWebApiClient client, IEnvironment environment)
        {
            try
            {
                var result = await client.GetLicense(this.EmailAddress, this.Fingerprint, environment.GetCurrentVersion().ToReleaseVersion());
                // A null reply is wrapped as an empty Maybe, so it still yields a result message
                // and not the error one.
                return new LicenseResultLicenseMessage(result == null ? Maybe<LicenseResult>.Empty : new Maybe<LicenseResult>(result));
            }
            catch (ServerConnectionException)
            {
                // Only connection failures are caught; any other exception escapes Run.
                return new LicenseErrorResultLicenseMessage();
            }
        }
    }
}
