/*
 * Carries the plot definition key, the position to insert after, and the indices of the items to
 * move.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public record RearrangePageObjectLayoutCommand(
    PlotDefinitionKey PlotDefinitionKey,
    int AfterIndex,
    ImmutableArray<int> Indices);
