/*
 * Defines cancellable async calls that fetch an AiAccessContext or request a seat for an
 * organization id; RequestSeatOutcome lists the possible results of the request.
 */
namespace Dratanor.Oak.Core.Services;

public interface IAiAccessTransport
{
    Task<AiAccessContext> GetContextAsync(CancellationToken cancellationToken);

    Task<RequestSeatOutcome> RequestSeatAsync(Guid organizationId, CancellationToken cancellationToken);
}

public enum RequestSeatOutcome
{
    Accepted,
    AlreadyPending,
    Failed,
    NoAdmin,
    ContextChanged
}
