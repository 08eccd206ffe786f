using System.Collections.Immutable;
using Dratanor.Commons.Mathematics.Rendering_2D;
using Dratanor.Elements.Charts;
using Grunt.Interchange.V1.ToolModel.Definitions;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.Common.Settings;
using Dratanor.Library.Serializable.GenericShapes;
using Dratanor.Library.Serializable.Renderers;
using Dratanor.Oak.Core.Commands.AddAxes;
using Dratanor.Oak.Core.Commands.PlotMetaData;
using Dratanor.Oak.Core.Commands.RemoveGrouping;
using Dratanor.Oak.Core.Localization.References;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Injectors;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Preferences;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.GenericShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Localization;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions;
using Dratanor.Oak.Core.Modification.References;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.SyntaxStructure.Compound;
using Dratanor.Oak.Core.SyntaxStructure.Resolvers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Options.Fonts;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Text;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.Options.Positions;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.AuxiliaryTextBoxOptions.Base;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations.LabelPlacement;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Generation2.Traits.Annotations;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Builds plot definitions from a stored plot or a plot type, and converts an existing definition
/// to another plot type.
/// </summary>
public interface IPlotDefinitionFactory
{
    /// <summary>
    /// The colour key given here is only a default, used when the stored plot does not supply its
    /// own.
    /// </summary>
    IPlotDefinition CreateChartPlotDefinition(Plot plot, IColorSchemePointer defaultColorKey);
    IPlotDefinition CreateDefaultChartPlotDefinition(PlotType plotType, IColorSchemePointer defaultColorKey);
    IPlotDefinition CreateDefaultTablePlotDefinition(PlotType plotType, IColorSchemePointer defaultColorKey);
    /// <summary>
    /// Converts an existing definition to the requested chart type, so that settings shared by both
    /// types carry over rather than starting from defaults.
    /// </summary>
    IPlotDefinition FromChartPlotDefinition(PlotType plotType, IPlotDefinition oldPlotDefinition);
    /// <summary>
    /// The table variant of the conversion; use it when the target is a table rather than a chart.
    /// </summary>
    IPlotDefinition FromTablePlotDefinition(PlotType plotType, IPlotDefinition oldPlotDefinition);
}
