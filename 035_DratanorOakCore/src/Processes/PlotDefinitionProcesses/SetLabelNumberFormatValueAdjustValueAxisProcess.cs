/*
 * Adjusts value axes and then applies a label number format to a plot definition, so that axis
 * tick labels never need more decimals than the format shows. Resolve first picks the value axis
 * label targets and pairs each axis key with a number format. For each pair whose categorical axis
 * major tick needs more decimals than the format displays, it builds a process that sets the tick
 * manually. Those tick changes run on the project first, and then a number format process for
 * every target runs on the updated project. Tick decisions are read from the incoming
 * ProjectResult, not from the project as it is being changed.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Data.TextRendering;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using System.Collections.Immutable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;

public sealed partial class SetLabelNumberFormatValueAdjustValueAxisProcess : IProcess<ProjectResult, Project>
{
    private readonly INumberFormatValue _numberFormatValue;
    private readonly PlotDefinitionKey _plotDefinitionKey;
    private readonly IResultInspection _resultInspection;
    /// <summary>
    /// Holds every target; only value axis label targets take part in tick adjustment, while all of
    /// them receive the number format.
    /// </summary>
    private readonly ImmutableArray<IStaticCustomizationTarget> _targets;

    public SetLabelNumberFormatValueAdjustValueAxisProcess(
        PlotDefinitionKey plotDefinitionKey,
        IResultInspection resultInspection,
        ImmutableArray<IStaticCustomizationTarget> targets,
        INumberFormatValue numberFormatValue)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _resultInspection = resultInspection;
        _targets = targets;
        _numberFormatValue = numberFormatValue;
    }

    private IEnumerable<IProcess<Project, Project>> CreateMajorTicksProcesses(ImmutableArray<ValueAxisLabelCustomizationTarget> targets, ProjectResult projectResult)
    {
        var axisNumberFormats = ResolveAxisNumberFormats(targets, projectResult);
        // Arrange data is materialized once so that each axis lookup in ResolveMajorTicksProcess
        // can scan it again.
        var vectorArrangeData = _resultInspection.FindVectorArrangeDataForPlot(projectResult, _plotDefinitionKey).ToImmutableArray();
        // Pairs for which no tick change applies yield null and are dropped here.
        return axisNumberFormats.Select(x => ResolveMajorTicksProcess(vectorArrangeData, x)).ExceptNulls();
    }

    private IProcess<Project, Project>? CreateSetLabelNumberFormatProcess(IStaticCustomizationTarget target)
    {
        // Value kinds other than the two handled give null, and Resolve drops that target.
        return _numberFormatValue switch
        {
            FromDataNumberFormatValue _ => new SetLabelNumberFormatFromDataProcess(_plotDefinitionKey, target),
            ActualNumberFormatValue actual => new SetLabelNumberFormatProcess(_plotDefinitionKey, target, actual.CompositeNumberFormat),
            _ => null
        };
    }

    private static int Decimals(IValueAxis valueAxis)
    {
        return NumberTextRenderer.RequiredDecimals(valueAxis.MajorTick, 3);
    }

    private record ValueAxisNumberFormat(ValueAxisKey? ValueAxisKey, ICompositeNumberFormat? NumberFormat);

    private ImmutableArray<ValueAxisNumberFormat> ResolveAxisNumberFormats(ImmutableArray<ValueAxisLabelCustomizationTarget> targets, ProjectResult projectResult)
    {
        return _numberFormatValue switch
        {
            FromDataNumberFormatValue _ => ResolveFromDataNumberFormat(targets, projectResult),
            ActualNumberFormatValue actual => targets.Select(x => new ValueAxisNumberFormat(x.ValueAxisKey, actual.CompositeNumberFormat)).ToImmutableArray(),
            _ => targets.Select(x => new ValueAxisNumberFormat(x.ValueAxisKey, null)).ToImmutableArray()
        };
    }

    private static IProcess<Project, Project>? ResolveMajorTicksProcess(ImmutableArray<PlotVectorArrangePackage> arrangeData, ValueAxisNumberFormat valueAxisNumberFormat)
    {
        if (!valueAxisNumberFormat.ValueAxisKey.HasValue || valueAxisNumberFormat.NumberFormat == null)
        {
            return null;
        }
        // Only the first categorical vector bound to this axis is used, and the axis itself is
        // read from that package's space.
        var package = arrangeData.FirstOrDefault(x => x.PlotVector is ICategoricalPlotVector c && c.ValueAxisKey == valueAxisNumberFormat.ValueAxisKey);
        if (package?.Space is not ICategoricalPlotSpace space || package.PlotVector is not ICategoricalPlotVector vector)
        {
            return null;
        }
        if (valueAxisNumberFormat.NumberFormat is not CompositeNumberFormat compositeNumberFormat)
        {
            return null;
        }
        var axisMajorTickDecimals = Decimals(space.ValueAxis);
        // A tick that needs no decimals leaves nothing to coarsen, so no process is made.
        if (axisMajorTickDecimals == 0)
        {
            return null;
        }
        // Decimals shown are the format's decimals plus its Scale, taken from the format returned
        // for 1.
        var numberFormatDecimals = compositeNumberFormat.GetFormat(1).Pipe(x => x.GetDecimals() + x.Scale);
        if (axisMajorTickDecimals <= numberFormatDecimals)
        {
            return null;
        }
        // Example: an axis needing 2 decimals and a format showing 1 gives 1 / 10^1 = 0.1 as the
        // new manual tick, the finest step the labels can tell apart.
        var majorTickValue = 1 / Math.Pow(10, numberFormatDecimals);
        return new ChangePlotDefinitionWithAxisProcess(vector.ValueAxisKey, new SetAxisMajorTickProcess(vector.ValueAxisKey, ModableValue<double>.Manual(majorTickValue)));
    }

    public Project Resolve(ProjectResult projectResult)
    {
        var project = projectResult.Project;

        var valueAxisLabelTargets = _targets.OfType<ValueAxisLabelCustomizationTarget>().ToImmutableArray();
        if (valueAxisLabelTargets.Any())
        {
            var majorTicksProcesses = CreateMajorTicksProcesses(valueAxisLabelTargets, projectResult);
            // Tick changes are applied first so the label formats below act on the project with
            // adjusted axes.
            project = majorTicksProcesses.Pipe(CompositeProjectProcess.Create).Resolve(project);
        }

        return _targets
            .Select(CreateSetLabelNumberFormatProcess)
            .ExceptNulls()
            .Pipe(CompositeProjectProcess.Create)
            .Resolve(project);
    }
}
