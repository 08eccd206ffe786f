/*
 * Handles a user-guide fetch by asking the web client for the guide of the effect's email and
 * fingerprint at the running version, then posting a UserGuideResultMessage. A server connection
 * failure posts the same message type with an empty guide, so listeners never get a separate error
 * message. Other exceptions are not caught, and no message is posted for them.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Asks the web service for the user guide; an unreachable server yields no guide.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<FetchUserGuideEffect>), false, "IApplicationStateEffectHandler")]
public sealed class FetchUserGuideEffectHandler : IApplicationStateEffectHandler<FetchUserGuideEffect>
{
    private readonly IWebApiClient _client;
    private readonly IEnvironment _environment;

    public FetchUserGuideEffectHandler(IWebApiClient client, IEnvironment environment)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
    }

    public async Task Handle(FetchUserGuideEffect effect, Action<IApplicationMessage> messagePipe)
    {
        try
        {
            var result = await _client.GetUserGuide(effect.Email, effect.Fingerprint,
                _environment.GetCurrentVersion().ToReleaseVersion());
            messagePipe(new UserGuideResultMessage(result));
        }
        catch (ServerConnectionException)
        {
            // Empty stands for no guide, so the receiver sees an unreachable server only as a
            // result message without a guide.
            messagePipe(new UserGuideResultMessage(Maybe<UserGuideResult>.Empty));
        }
    }
}
