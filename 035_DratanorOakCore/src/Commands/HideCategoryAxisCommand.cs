using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Identifies the plot definition whose category axis is hidden.
/// </summary>
public sealed record HideCategoryAxisCommand(PlotDefinitionKey PlotDefinitionKey);
