/*
 * Handles a licence fetch by asking the web client for the licence of the effect's email address
 * and fingerprint, stamped with the running version, and posts the result as a
 * LicenseResultMessage. Both failure paths post LicenseErrorResultMessage. A server connection
 * failure ends there, and any other exception is rethrown afterwards.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Asks the web service for the licence of the signed-in user on this machine.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<FetchLicenseUnitEffect>), false, "IApplicationStateEffectHandler")]
public sealed class FetchLicenseUnitEffectHandler : IApplicationStateEffectHandler<FetchLicenseUnitEffect>
{
    private readonly IWebApiClient _client;
    private readonly IEnvironment _environment;

    public FetchLicenseUnitEffectHandler(IWebApiClient client, IEnvironment environment)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
    }

    public async Task Handle(FetchLicenseUnitEffect effect, Action<IApplicationMessage> messagePipe)
    {
        try
        {
            // The version comes from the environment at call time, not from the effect, so it is
            // always the version of the running program.
            var result = await _client.GetLicense(effect.EmailAddress, effect.Fingerprint,
                _environment.GetCurrentVersion().ToReleaseVersion());
            messagePipe(new LicenseResultMessage(result));
        }
        catch (ServerConnectionException)
        {
            // Unreachable server: the licence held before the fetch stays in place.
            messagePipe(new LicenseErrorResultMessage());
        }
        catch
        {
            // If the pipe itself throws while posting the result, this arm posts an error message
            // after it, so one call can post both messages.
            messagePipe(new LicenseErrorResultMessage());
            throw;
        }
    }
}
