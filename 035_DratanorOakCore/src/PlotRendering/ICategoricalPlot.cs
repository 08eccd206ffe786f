/*
 * Categorical plot exposing the key of its value axis.
 */
namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.Modification.Modifiers;

public interface ICategoricalPlot
{
    ValueAxisKey ValueAxisKey { get; }
}
