/*
 * Handles a version-check effect by asking the web client whether an update exists, then posting
 * the answer to the message pipe. Handle picks the identity and calls CheckVersion with the
 * release version and the architecture identifier. ToMessage turns each of the three result kinds
 * into a VersionResultMessage. Every failure posts a VersionErrorResultMessage. A server
 * connection failure is swallowed after that message, and any other exception is rethrown after
 * it.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.Oak.Core.StateMachine.Models;
using Dratanor.WebApi;
using Dratanor.WebApi.Exceptions;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Asks the web service whether a newer version exists on the user's release track.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<CheckVersionEffect>), false, "IApplicationStateEffectHandler")]
public sealed class CheckVersionEffectHandler : IApplicationStateEffectHandler<CheckVersionEffect>
{
    private readonly IWebApiClient _client;
    private readonly IEnvironment _environment;

    public CheckVersionEffectHandler(IWebApiClient client, IEnvironment environment)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _environment = environment ?? throw new ArgumentNullException(nameof(environment));
    }

    /// <summary>
    /// Only the update-available result carries update information, and the two up-to-date kinds
    /// post Empty. VersionUpToDataResult takes ReleaseTrackGroupPolicy.None instead of a policy
    /// from the result. An unknown result kind throws inside Handle's try, so it still produces an
    /// error message before it is rethrown.
    /// </summary>
    private static VersionResultMessage ToMessage(IVersionResult result) => result switch
    {
        VersionUpdateAvailableResult available =>
            new VersionResultMessage(available.Track, available.GroupPolicy, available.Update),
        VersionUpToDateResult upToDate =>
            new VersionResultMessage(upToDate.Track, upToDate.GroupPolicy, Maybe<UpdateVersionInformation>.Empty),
        VersionUpToDataResult upToData =>
            new VersionResultMessage(upToData.Track, ReleaseTrackGroupPolicy.None, Maybe<UpdateVersionInformation>.Empty),
        _ => throw new NotSupportedException($"Version result: {result}")
    };

    public async Task Handle(CheckVersionEffect effect, Action<IApplicationMessage> messagePipe)
    {
        // Without a signed-in user the check is made for this machine alone.
        var fingerprint = effect.Authentication.HasValue ? effect.Authentication.Value.Fingerprint : _environment.GetMachineFingerprint();
        // Without authentication the email is null, so the check goes out with the machine
        // fingerprint and no address.
        var email = effect.Authentication.HasValue ? effect.Authentication.Value.EmailAddress : null;
        try
        {
            var result = await _client.CheckVersion(fingerprint, effect.Version.ToReleaseVersion(),
                effect.Architecture.ToIdentifier(), email);
            messagePipe(ToMessage(result));
        }
        catch (ServerConnectionException)
        {
            messagePipe(new VersionErrorResultMessage());
        }
        catch
        {
            // The error message is posted before the rethrow, so a listener on the pipe hears of
            // the failure even though the exception then escapes to the caller of Handle.
            messagePipe(new VersionErrorResultMessage());
            throw;
        }
    }
}
