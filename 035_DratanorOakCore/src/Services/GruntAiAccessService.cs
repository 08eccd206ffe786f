namespace Dratanor.Oak.Core.Services;

using Dratanor.Oak.Core.Configuration;

/// <summary>
/// Singleton AI access service. Honors the <c>ShowGruntAiRibbonButtonForAll</c> feature flag: when
/// the flag is off, every operation short-circuits to a benign default (null / <c>Failed</c>)
/// regardless of the transport's reachability. When the flag is on, calls fan through to the
/// transport.
/// </summary>
[AutoRegister(LifestyleType.Singleton)]
public sealed class GruntAiAccessService : IGruntAiAccessService {
    IAiAccessTransport Transport;
    IConfiguration Configuration;

    public GruntAiAccessService(IAiAccessTransport Transport, IConfiguration Configuration) {
        this.Transport = Transport;
        this.Configuration = Configuration;
    }

    /// <summary>
    /// Read on every call rather than cached, so toggling the flag takes effect on the next
    /// operation without restarting this singleton.
    /// </summary>
    bool IsDiscoveryEnabled => Configuration.IsEnabled("ShowGruntAiRibbonButtonForAll");

    public Task<AiAccessContext?> GetContextAsync(CancellationToken cancellationToken = default) {
        // Returns a completed task without touching the transport, so callers get null and no
        // network work happens while the flag is off.
        if (!IsDiscoveryEnabled) return Task.FromResult<AiAccessContext?>(null);
        return Transport.GetContextAsync(cancellationToken);
    }

    public Task<RequestSeatOutcome> RequestSeatAsync(Guid organizationId, CancellationToken cancellationToken = default) {
        // Reports Failed when disabled, so callers cannot tell a disabled feature from a transport
        // failure by outcome alone.
        if (!IsDiscoveryEnabled) return Task.FromResult(RequestSeatOutcome.Failed);
        return Transport.RequestSeatAsync(organizationId, cancellationToken);
    }
}
