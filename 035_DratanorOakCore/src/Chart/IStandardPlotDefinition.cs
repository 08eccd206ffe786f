using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Commons.Diagnostics.Attributes;
using Dratanor.Commons.Mathematics.Rendering_2D;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Elements.Charts;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Charts;
using Dratanor.Library.Serializable.Common.Settings;
using Dratanor.Library.Serializable.GenericShapes;
using Dratanor.Library.Serializable.Renderers;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands.AddAxes;
using Dratanor.Oak.Core.Commands.COMMAND.Colors.Recolor;
using Dratanor.Oak.Core.Commands.Context;
using Dratanor.Oak.Core.Commands.Generation1.PointStyling;
using Dratanor.Oak.Core.Commands.Generation1.Series.PointDefinitions;
using Dratanor.Oak.Core.Commands.Generation1.Settings;
using Dratanor.Oak.Core.Commands.Gridlines;
using Dratanor.Oak.Core.Commands.LabelPlacements;
using Dratanor.Oak.Core.Commands.Labels;
using Dratanor.Oak.Core.Commands.LinePlot;
using Dratanor.Oak.Core.Commands.Magnification.MagnificationMethodOverride;
using Dratanor.Oak.Core.Commands.Mapping.ColumnMapping;
using Dratanor.Oak.Core.Commands.Mapping.ColumnMapping.WithMaxLimit;
using Dratanor.Oak.Core.Commands.Mapping.RowMapping;
using Dratanor.Oak.Core.Commands.Mapping.RowMapping.WithMaxLimit;
using Dratanor.Oak.Core.Commands.Navigation.ClearPages;
using Dratanor.Oak.Core.Commands.Orientate;
using Dratanor.Oak.Core.Commands.PlotMetaData;
using Dratanor.Oak.Core.Commands.RemoveGrouping;
using Dratanor.Oak.Core.Commands.RenameLabels;
using Dratanor.Oak.Core.Commands.SelectAll;
using Dratanor.Oak.Core.Commands.Series.DataMapping;
using Dratanor.Oak.Core.Commands.Series.RowMapping;
using Dratanor.Oak.Core.Commands.Settings.FontSize;
using Dratanor.Oak.Core.Commands.Settings.ModermSettings;
using Dratanor.Oak.Core.Commands.Settings.SeriesLabelPlacement;
using Dratanor.Oak.Core.Commands.Settings.SeriesLabelType;
using Dratanor.Oak.Core.Commands.SpreadTo;
using Dratanor.Oak.Core.Commands.Swap;
using Dratanor.Oak.Core.Commands.SwapAll;
using Dratanor.Oak.Core.Commands.TotalLabels;
using Dratanor.Oak.Core.Data.Clone;
using Dratanor.Oak.Core.Data.UndoableCommands.Infrastructure;
using Dratanor.Oak.Core.Extensions;
using Dratanor.Oak.Core.Localization;
using Dratanor.Oak.Core.Localization.Currency;
using Dratanor.Oak.Core.Localization.Language;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.LabelPlacement;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions;
using Dratanor.Oak.Core.Modification.Modifiers.Utility;
using Dratanor.Oak.Core.Modification.Report;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.SyntaxStructure.Compound;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Initialization;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Inspecting;
using Dratanor.Oak.Core.SyntaxStructure.Primitives;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.SyntaxStructure.WithKey;
using Dratanor.Oak.Core.Tables;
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
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Enumerators;
using Dratanor.Oak.Core.Modification.Refactoring;
using Dratanor.Oak.Core.Modification.References;
using Dratanor.Oak.Core.Modification.Preferences;
using Dratanor.Oak.Core.Attributes;
using Dratanor.Oak.Core.Localization.References;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.BuiltInObjects;
using Dratanor.Oak.Core.Data.Extensions;
using Dratanor.Oak.Core.DataImport.COMMAND;
using Dratanor.Oak.Core.Plotting.Clusters;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Enumerators.CommonEnumerators;
using Dratanor.Oak.Core.Data.UndoableCommands.Infrastructure.Commit;
using Dratanor.Oak.Core.Modification.Injectors;
using Dratanor.Oak.Core.DataConnections.Attributes;
using Dratanor.Oak.Core.SyntaxStructure.Positioning.SubdivisionStrategies;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Data.Primitives.Colors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using Dratanor.Oak.Core.SyntaxStructure.Positioning;
using Dratanor.Oak.Core.SyntaxStructure.Resolvers;
using Dratanor.Oak.Core.Modification.Preferences;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.FillStyleOptions;
using Dratanor.Oak.Core.Templates.Attributes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Positioning.SubdivisionStrategies.OrchestrationStrategy;
using Dratanor.Oak.Core.Localization.Reporting.Exceptions;
using Dratanor.Oak.Core.SyntaxStructure.Compound.GanttBar;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.GenericShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions.TextProperties;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A plot with a static style that also produces syntax for its series and reports which gridlines
/// it supports.
/// </summary>
[AffectsFingerprint]
public interface IStandardPlotDefinition : IStaticStylePlotDefinition
{
    /// <summary>
    /// Lets the user interface offer only the gridline options this plot can draw.
    /// </summary>
    PlotDefinitionGridlineSupport GetGridlineSupport();

    /// <summary>
    /// Needed by combined plot types, such as a column plot with a line, where one plot holds
    /// series of different kinds.
    /// </summary>
    PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings);
    /// <summary>
    /// The series label types offered for this plot; the sequence may be empty when the plot has no
    /// series labels.
    /// </summary>
    IEnumerable<SeriesLabelType> GetSeriesLabelTypes();

    /// <summary>
    /// Apply syntax for plot and series.
    /// </summary>
    ISyntaxPackage ApplyPlot(ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        GeneratedPlot plot,
        InjectionMode injectionMode,
        PlotConfiguration plotConfiguration);
}
