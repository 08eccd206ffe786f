using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Replaces a filter with a new version of it.
/// </summary>
public sealed record ChangeFilterCommand(IFilter NewFilter);
