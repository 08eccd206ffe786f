/*
 * Combines the modifier and plot definition provider contracts and adds read-only category axis
 * settings.
 */
namespace Dratanor.Oak.Core.MigrationTypes;

using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;

public interface IChartModifierMigrationType : IModifier, IPlotDefinitionProvider
{
    CategoryAxisSettings CategoryAxisSettings { get; }
}
