namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A seat request of the user that the organization declined.
/// </summary>
public sealed record AiAccessDeclinedRequest;
