/*
 * Polls the web service with the sign-in mail's partial token until it reports the login as
 * validated, then authenticates with the token it returns and asks for a persistent grant tied to
 * this machine's fingerprint, whose account goes to the state machine. A timeout or a connection
 * failure ends with an ErrorLicenseMessage alone; any other exception sends that message too and
 * is then rethrown.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Waits until the user has followed the link of the sign-in mail, then signs the machine in and
/// hands on the account the web service grants.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<AuthenticateUserEffect>), false, "IApplicationStateEffectHandler")]
public sealed class AuthenticateUserEffectHandler : IApplicationStateEffectHandler<AuthenticateUserEffect>
{
    /// <summary>
    /// With the 15-minute timeout this allows about 300 checks: 15 × 60 / 3.
    /// </summary>
    private static readonly TimeSpan s_pollInterval = TimeSpan.FromSeconds(3);

    /// <summary>The link of a sign-in mail is waited for this long at most.</summary>
    private static readonly TimeSpan s_timeout = TimeSpan.FromMinutes(15);

    private readonly IWebApiClient _client;

    public AuthenticateUserEffectHandler(IWebApiClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    public async Task Handle(AuthenticateUserEffect effect, Action<IApplicationMessage> messagePipe)
    {
        try
        {
            var token = new PartialPasswordToken { Token = effect.PartialToken };
            var deadline = DateTime.UtcNow + s_timeout;
            AutoLoginResult login;
            while ((login = await _client.CheckAutoLogin(token)).Status != AutoLoginState.Validated)
            {
                // The deadline is tested only after an unvalidated response, so at least one check
                // always runs.
                if (DateTime.UtcNow > deadline)
                {
                    messagePipe(new ErrorLicenseMessage());
                    return;
                }

                await Task.Delay(s_pollInterval);
            }

            // The token of the validated result authenticates here, not the partial token that was
            // polled with.
            var identity = await _client.Authenticate(login.Token);
            var grant = await _client.PersistentGrant(identity, effect.Fingerprint);
            messagePipe(new SetUserAccountMessage(grant.Fingerprint, grant.EmailAddress, grant.Name, true));
        }
        catch (ServerConnectionException)
        {
            messagePipe(new ErrorLicenseMessage());
        }
        catch
        {
            messagePipe(new ErrorLicenseMessage());
            // Rethrown after the message so the caller still sees the fault.
            throw;
        }
    }
}
