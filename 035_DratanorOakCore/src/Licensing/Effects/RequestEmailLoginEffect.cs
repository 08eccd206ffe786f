/*
 * Sends the address to RequestEmailLogin and returns the token with the address in an
 * EmailLoginResponseMessage. A server connection failure becomes an ErrorLicenseMessage; other
 * exceptions reach the caller.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Asks the web API to send the user a login e-mail.
    /// </summary>
    public sealed class RequestEmailLoginEffect : ILicenseEffect<IWebApiClient>
    {
        public RequestEmailLoginEffect(string emailAddress)
        {
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
        }

        public string EmailAddress
        {
            get;
        }

        /// <inheritdoc/>
        public async Task<ILicenseMessage> Run(IWebApiClient client)
        {
            try
            {
                // The returned token goes out unchanged in the response message.
                var token = await client.RequestEmailLogin(this.EmailAddress);
                return new EmailLoginResponseMessage(this.EmailAddress, token);
            }
            catch (ServerConnectionException)
            {
                return new ErrorLicenseMessage();
            }
        }
    }
}
