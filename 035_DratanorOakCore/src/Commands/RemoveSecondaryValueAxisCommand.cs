using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Removes the secondary value axis of a plot definition.
/// </summary>
public sealed record RemoveSecondaryValueAxisCommand(PlotDefinitionKey PlotDefinitionKey);
