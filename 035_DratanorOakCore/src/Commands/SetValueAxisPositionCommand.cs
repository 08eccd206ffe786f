/*
 * Immutable command data naming a plot definition, one of its value axes, and the position to move
 * that axis to; the constructor stores all three without checks.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Commands;

public sealed class SetValueAxisPositionCommand
{
    public SetValueAxisPositionCommand(
        PlotDefinitionKey plotDefinitionKey,
        ValueAxisKey valueAxisKey,
        Position position)
    {
        PlotDefinitionKey = plotDefinitionKey;
        ValueAxisKey = valueAxisKey;
        Position = position;
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public Position Position { get; }

    public ValueAxisKey ValueAxisKey { get; }
}
