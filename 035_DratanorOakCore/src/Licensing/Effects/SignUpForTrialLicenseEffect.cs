/*
 * Sends the address and names to CreateTrialLicense and answers with an EmailLoginResponseMessage,
 * the same as RequestEmailLoginEffect does, so an e-mail login continues from here. A server
 * connection failure becomes an ErrorLicenseMessage; other exceptions reach the caller.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Creates a trial licence for the user through the web API; the user then logs in by e-mail.
    /// </summary>
    public sealed class SignUpForTrialLicenseEffect : ILicenseEffect<IWebApiClient>
    {
        public SignUpForTrialLicenseEffect(string emailAddress, string firstName, string lastName)
        {
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            // Only the address is checked for null; the first and last names go to the web API
            // exactly as given, null included.
            this.FirstName = firstName;
            this.LastName = lastName;
        }

        public string EmailAddress
        {
            get;
        }

        public string FirstName
        {
            get;
        }

        public string LastName
        {
            get;
        }

        /// <inheritdoc/>
        public async Task<ILicenseMessage> Run(IWebApiClient client)
        {
            try
            {
                var token = await client.CreateTrialLicense(this.EmailAddress, this.FirstName, this.LastName);
                return new EmailLoginResponseMessage(this.EmailAddress, token);
            }
            catch (ServerConnectionException)
            {
                return new ErrorLicenseMessage();
            }
        }
    }
}
