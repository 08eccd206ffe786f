/*
 * Carries out a start-trial effect by sending the email and fingerprint to the web API client. On
 * success it asks the state machine to check the license again.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<StartTrialEffect>), false, "IApplicationStateEffectHandler")]
public sealed class StartTrialEffectHandler : IApplicationStateEffectHandler<StartTrialEffect>
{
    private readonly IWebApiClient _client;

    public StartTrialEffectHandler(IWebApiClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    public async Task Handle(StartTrialEffect effect, Action<IApplicationMessage> messagePipe)
    {
        try
        {
            await _client.StartTrial(effect.Email, effect.Fingerprint);
            messagePipe(new CheckLicenseMessage());
        }
        catch (ServerConnectionException)
        {
            // A connection failure only reports the trial error, and the effect then ends
            // normally.
            messagePipe(new StartTrialErrorMessage());
        }
        catch
        {
            // Any other failure reports the same error but is still rethrown to the caller.
            messagePipe(new StartTrialErrorMessage());
            throw;
        }
    }
}
