using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Commons.Mathematics.Rendering_2D;
using Dratanor.Data.Primitives;
using Dratanor.Elements.Charts;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.Common.Settings;
using Dratanor.Library.Serializable.GenericShapes;
using Dratanor.Library.Serializable.Renderers;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Commands.AddAxes;
using Dratanor.Oak.Core.Commands.LabelPlacements;
using Dratanor.Oak.Core.Commands.RemoveGrouping;
using Dratanor.Oak.Core.Commands.Settings.LabelPlacement;
using Dratanor.Oak.Core.Commands.TotalLabels;
using Dratanor.Oak.Core.Equality;
using Dratanor.Oak.Core.Localization;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.GenericShapes.Options;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.Localization;
using Dratanor.Oak.Core.Modification.Modifiers.Settings.TextBoxOptions;
using Dratanor.Oak.Core.Modification.Report;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.SyntaxStructure.Compound;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Initialization;
using Dratanor.Oak.Core.SyntaxStructure.Orchestration.Inspecting;
using Dratanor.Oak.Core.SyntaxStructure.Resolvers;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Templates.Attributes;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A plot that arranges its points along a category axis, such as the column, bar and line plot
/// types.
/// </summary>
public interface IPlotDefinitionWithCategoryAxis : IPlotDefinition
{
    /// <summary>
    /// AvailablePointDistributions is the set of distributions the plot can use, and
    /// DefaultPointDistribution should be one of them.
    /// </summary>
    PointDistribution AvailablePointDistributions { get; }
    ICategoryAxisSettings CategoryAxis { get; }
    PointDistribution DefaultPointDistribution { get; }
    /// <summary>
    /// Returns a copy with the category axis replaced, typed so that the caller keeps access to the
    /// category axis members.
    /// </summary>
    IPlotDefinitionWithCategoryAxis WithCategoryAxis(ICategoryAxisSettings categoryAxis);
}
