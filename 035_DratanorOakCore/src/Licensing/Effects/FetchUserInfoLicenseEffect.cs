/*
 * Polls the web API until the auto-login for the token is validated. It then authenticates with
 * the token that login returns, requests a persistent grant for the given fingerprint, and reports
 * the grant as a SetUserAccountLicenseMessage. A timeout or a server connection failure yields an
 * ErrorLicenseMessage instead.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Waits until the user has followed the login e-mail, then signs the user in on this machine.
    /// </summary>
    public sealed class FetchUserInfoLicenseEffect : ILicenseEffect<IWebApiClient>
    {
        private static readonly TimeSpan s_pollInterval = TimeSpan.FromSeconds(3);
        private static readonly TimeSpan s_timeout = TimeSpan.FromMinutes(15);

        public FetchUserInfoLicenseEffect(string fingerprint, PartialPasswordToken token)
        {
            this.Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            this.Token = token ?? throw new ArgumentNullException(nameof(token));
        }

        public string Fingerprint
        {
            get;
        }

        public PartialPasswordToken Token
        {
            get;
        }

        /// <summary>
        /// A login not confirmed within fifteen minutes, or an unreachable server, fails the login.
        /// </summary>
        public async Task<ILicenseMessage> Run(IWebApiClient client)
        {
            try
            {
                // The deadline is fixed once, before the first check, using UTC time.
                var deadline = DateTime.UtcNow + s_timeout;
                AutoLoginResult login;
                // The first check happens before any wait, so an already validated login goes on
                // at once. If the third check validates, two three-second waits have passed.
                while ((login = await client.CheckAutoLogin(this.Token)).Status != AutoLoginState.Validated)
                {
                    // Tested only after a check that isn't validated, so the last check may come
                    // up to one interval plus a request past the deadline.
                    if (DateTime.UtcNow > deadline)
                    {
                        return new ErrorLicenseMessage();
                    }

                    // The delay takes no cancellation token, so a wait cannot be cut short.
                    await Task.Delay(s_pollInterval);
                }

                var identity = await client.Authenticate(login.Token);
                var grant = await client.PersistentGrant(identity, this.Fingerprint);
                // A null name becomes an empty Maybe rather than null.
                var name = grant.Name == null ? Maybe<string>.Empty : new Maybe<string>(grant.Name);
                return new SetUserAccountLicenseMessage(grant.Fingerprint, grant.EmailAddress, name, grant.Key, true);
            }
            catch (ServerConnectionException)
            {
                return new ErrorLicenseMessage();
            }
        }
    }
}
