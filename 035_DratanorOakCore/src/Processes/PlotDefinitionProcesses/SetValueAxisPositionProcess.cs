/*
 * Moves the value axis with the given key to a chosen position. Scatter plots, and definitions
 * with other than two value axes, change only the matching axis. A non-scatter definition with
 * exactly two axes keeps them on opposite sides, so the other axis moves to the opposite of the
 * chosen position. If no axis has the key, the definition comes back unchanged.
 */
using Dratanor.Elements.Extensions;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed class SetValueAxisPositionProcess(ValueAxisKey valueAxisKey, Position position) : IProcess<IPlotDefinition, IPlotDefinition> {
    private readonly Position _position = position;
    private readonly ValueAxisKey _valueAxisKey = valueAxisKey;

    /// <summary>
    /// Assumes exactly two axes; Resolve only calls it when ValueAxisSettings.Length is 2.
    /// </summary>
    private IPlotDefinition ResolveDouble(IPlotDefinition input) {
        var axes = input.ValueAxisSettings;

        // When the first axis matches, it takes the position and the second axis takes the
        // opposite position.
        if (axes[0].Key == _valueAxisKey) {
            axes = axes.SetItem(0, axes[0].WithPosition(_position));
            axes = axes.SetItem(1, axes[1].WithPosition(_position.Opposite()));

            return input.WithValueAxisSettings(axes);
        }

        // When the second axis matches, the roles swap: the first axis takes the opposite
        // position.
        if (axes[1].Key == _valueAxisKey) {
            axes = axes.SetItem(0, axes[0].WithPosition(_position.Opposite()));
            axes = axes.SetItem(1, axes[1].WithPosition(_position));

            return input.WithValueAxisSettings(axes);
        }

        return input;
    }

    private IPlotDefinition ResolveGeneral(IPlotDefinition input) {
        // Only the first axis with the key is found and replaced.
        var s = input.ValueAxisSettings.FirstOrDefault(x => x.Key == _valueAxisKey);

        if (s is null) return input;

        return input.ValueAxisSettings
                    .Replace(s, s.WithPosition(_position))
                    .Pipe(input.WithValueAxisSettings);
    }

    public IPlotDefinition Resolve(IPlotDefinition input) =>
        input is ScatterPlotDefinition
            ? ResolveGeneral(input)
            : input.ValueAxisSettings.Length == 2
                  ? ResolveDouble(input)
                  : ResolveGeneral(input);
}
