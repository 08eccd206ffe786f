/*
 * Builds plot definitions in three ways: from a Plot model, as defaults for a PlotType in chart or
 * table form, or by converting an existing definition to another PlotType.
 */
using System.Collections.Immutable;
using Grunt.Interchange.V1.ToolModel.Definitions;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

namespace Dratanor.Oak.Core.Chart;

public interface IPlotDefinitionFactory
{
    IPlotDefinition CreateChartPlotDefinition(Plot plot, IColorSchemePointer defaultColorKey);
    IPlotDefinition CreateDefaultChartPlotDefinition(PlotType plotType, IColorSchemePointer defaultColorKey);
    IPlotDefinition CreateDefaultTablePlotDefinition(PlotType plotType, IColorSchemePointer defaultColorKey);
    /// <summary>
    /// The From methods take no color key; the target type and the old definition are their only
    /// inputs, and the chart and table forms mirror the Create pair.
    /// </summary>
    IPlotDefinition FromChartPlotDefinition(PlotType plotType, IPlotDefinition oldPlotDefinition);
    IPlotDefinition FromTablePlotDefinition(PlotType plotType, IPlotDefinition oldPlotDefinition);
}
