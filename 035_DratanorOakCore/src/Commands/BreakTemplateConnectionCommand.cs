using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Cuts the connection of the page objects made from these templates to their templates.
/// </summary>
public sealed record BreakTemplateConnectionCommand(ImmutableArray<string> TemplateIds);
