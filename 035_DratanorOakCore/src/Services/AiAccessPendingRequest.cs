namespace Dratanor.Oak.Core.Services;

/// <summary>
/// A seat request of the user that the organization has not yet answered.
/// </summary>
public sealed record AiAccessPendingRequest;
