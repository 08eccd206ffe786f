namespace Dratanor.Oak.Core.Services;

/// <summary>
/// The administrator of the user's organization who grants AI seats, where the organization has one.
/// </summary>
public sealed record AiAccessAdmin;
