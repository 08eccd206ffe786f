/*
 * Handles a trial sign-up effect by asking the web API client for a trial license and passing the
 * outcome back to the state machine through the message pipe. A returned token becomes an
 * email-login response for the same address. Every failure sends a license error message, but only
 * connection failures are swallowed.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<SignUpForTrialEffect>), false, "IApplicationStateEffectHandler")]
public sealed class SignUpForTrialEffectHandler : IApplicationStateEffectHandler<SignUpForTrialEffect>
{
    private readonly IWebApiClient _client;

    public SignUpForTrialEffectHandler(IWebApiClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    public async Task Handle(SignUpForTrialEffect effect, Action<IApplicationMessage> messagePipe)
    {
        try
        {
            // A null result is turned into an exception so it reaches the general catch, which
            // sends the error message and then rethrows.
            var token = await _client.CreateTrialLicense(effect.EmailAddress, effect.FirstName, effect.LastName)
                ?? throw new InvalidOperationException("CreateTrialLicense returned no token.");

            messagePipe(new EmailLoginResponseMessage(effect.EmailAddress, token.Token));
        }
        catch (ServerConnectionException)
        {
            messagePipe(new ErrorLicenseMessage());
        }
        catch
        {
            messagePipe(new ErrorLicenseMessage());
            throw;
        }
    }
}
