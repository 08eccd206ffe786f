namespace Dratanor.Oak.Core.Services;

/// <summary>
/// Resolves the current user's AI Editor eligibility and requests a seat on their behalf.
/// </summary>
public interface IGruntAiAccessService
{
    /// <summary>
    /// Cancellation tokens default to CancellationToken.None, unlike IAiAccessTransport.
    /// </summary>
    Task<AiAccessContext> GetContextAsync(CancellationToken cancellationToken = default);

    Task<RequestSeatOutcome> RequestSeatAsync(Guid organizationId, CancellationToken cancellationToken = default);
}
