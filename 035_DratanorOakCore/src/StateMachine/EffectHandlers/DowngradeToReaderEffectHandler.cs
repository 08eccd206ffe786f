using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.StateMachine.Effects;
using Dratanor.Oak.Core.StateMachine.Messages;
using Dratanor.WebApi;

namespace Dratanor.Oak.Core.StateMachine.EffectHandlers;

/// <summary>
/// Creates a reader licence for the user on this machine, then checks the licence again so the new
/// one is fetched and validated like any other.
/// </summary>
[AutoRegister(LifestyleType.Transient, typeof(IApplicationStateEffectHandler<DowngradeToReaderEffect>), false, "IApplicationStateEffectHandler")]
public sealed class DowngradeToReaderEffectHandler : IApplicationStateEffectHandler<DowngradeToReaderEffect>
{
    private readonly IWebApiClient _client;

    public DowngradeToReaderEffectHandler(IWebApiClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    public async Task Handle(DowngradeToReaderEffect effect, Action<IApplicationMessage> messagePipe)
    {
        await _client.CreateReaderLicense(effect.Email, effect.Fingerprint);
        messagePipe(new CheckLicenseMessage());
    }
}
