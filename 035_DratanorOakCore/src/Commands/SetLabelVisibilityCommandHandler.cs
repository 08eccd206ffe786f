using Dratanor.Analytics;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.WebApi.Models;
using TextRun = Dratanor.Data.Infrastructure.TextRun;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Handles show/hide of chart labels; radar value-axis labels and date-axis levels are routed to
/// their own processes, everything else goes through GetPlotDefinitionProcess.
/// </summary>
[RequiredLicenseCapability(LicenseCapability.Edit)]
[VisualizeProgress]
[TrackMetric("{9F17F0EF-57F5-4CBC-9F59-68A095C3D589}")]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetLabelVisibilityCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetLabelVisibilityCommandHandler(IResultInspector resultInspector) : ICommandHandler<SetLabelVisibilityCommand, ICommandContext>
{
    private readonly IResultInspector _resultInspector = resultInspector;

    /// <summary>
    /// Builds a granularity-labels visibility change for the given plot.
    /// </summary>
    /// <remarks>
    /// A category-axis label target carries a set of axis levels; levels that are part of this command's
    /// target mutate, levels that are not part of the target keep their current value. If no date category
    /// axis is found in the plot's vector arrange data, the regular label visibility process is used instead.
    /// </remarks>
    /// <param name="command">The command carrying the visibility change.</param>
    /// <param name="levels">The axis levels that are part of the target and therefore mutate.</param>
    /// <returns>A process that changes the plot definition, using the regular label visibility process if the date category axis is not found.</returns>
    private ChangePlotDefinitionProcess<IPlotDefinition> CreateChangeGranularityProcess(SetLabelVisibilityCommand command, params HashSet<IAxisLevel> levels)
    {
        // Only the first arrange result is inspected; with none, the regular label visibility
        // process is used.
        var visibility = _resultInspector.FindVectorArrangeDataForPlot(command.PlotDefinitionKey).FirstOrDefault();
        if (visibility is not null)
        {
            // A non-categorical space has no category axis, so there are no date levels to set.
            if (visibility.Space is not ICategoricalPlotSpace space)
            {
                return ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, GetPlotDefinitionProcess(command));
            }

            if (space.CategoryAxis is not DateCategoryAxis dateCategoryAxis)
            {
                return ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, GetPlotDefinitionProcess(command));
            }

            // The granularity always carries all three levels, so untouched levels must be read
            // back from the current axis.
            var granularity = CreateManualDateCategoryAxisGranularity(command, dateCategoryAxis.LabelVisibility, levels);
            var process = new SetDateCategoryAxisGranularityProcess(granularity);
            return ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, process);
        }

        return ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, GetPlotDefinitionProcess(command));
    }

    /// <summary>
    /// Composes the full granularity from the current axis-level collection with the target levels
    /// overridden to the command's visibility value.
    /// </summary>
    /// <remarks>
    /// Levels that are part of the target take <see cref="SetLabelVisibilityCommand.LabelVisible"/>;
    /// levels that are not part of the target keep their current value from
    /// <paramref name="axisLevelCollection"/>.
    /// </remarks>
    /// <param name="command">The command carrying the visibility change.</param>
    /// <param name="axisLevelCollection">The current axis-level collection from the plot definition.</param>
    /// <param name="levels">The axis levels that are part of the target and should take the command's visibility value.</param>
    private static ManualDateCategoryAxisGranularity CreateManualDateCategoryAxisGranularity(SetLabelVisibilityCommand command, AxisLevelCollection axisLevelCollection, params HashSet<IAxisLevel> levels)
    {
        // Example: levels = {Month}, LabelVisible = false, axis has Year and Month shown: result
        // is year true, month false, day as currently shown.
        var year = levels.Contains(DateAxisLevel.Year) ? command.LabelVisible : axisLevelCollection.Has(DateAxisLevel.Year);
        var month = levels.Contains(DateAxisLevel.Month) ? command.LabelVisible : axisLevelCollection.Has(DateAxisLevel.Month);
        var day = levels.Contains(DateAxisLevel.Day) ? command.LabelVisible : axisLevelCollection.Has(DateAxisLevel.Day);
        return new ManualDateCategoryAxisGranularity(year, month, day);
    }

    private static ISyntaxNodeSelector? GetAxisTitleSelector(SetLabelVisibilityCommand command)
    {
        return command.Target switch
        {
            ValueAxisTitleLabelCustomizationTarget valueAxisLabelTarget => new ValueAxisSelector(valueAxisLabelTarget.ValueAxisKey),
            CategoryAxisTitleCustomizationTarget => new AnnotationTypeSelector<CategoryAxisAnnotation>(),
            _ => null
        };
    }

    /// <summary>
    /// A composite counts as scatter only when every inner target is scatter; an empty composite
    /// counts as scatter because All is true on no elements.
    /// </summary>
    private static bool IsScatterTarget(IStaticCustomizationTarget target) => target switch
    {
        ScatterDataPointLabelCustomizationTarget => true,
        SeriesLabelCustomizationTarget t => t.Type == SeriesLabelType.ScatterPoint,
        CompositeCustomizationTarget c => c.Targets.All(IsScatterTarget),
        _ => false
    };

    private static Text? ResolveProxyTextContent(ISyntaxPackageResult package, ISyntaxNodePath axisNode)
    {
        var proxyLabelAnnotation = new AxisTitleLabelAnnotation(axisNode.Current.Annotation.Producer, new ConcreteDataPointer(ChartConstants.DefaultAxisTitleLabelText), LabelPlacementNone.Instance);
        var proxyLabelPath = axisNode.TraverseFakeChild(SyntaxNode.Create(proxyLabelAnnotation));
        return package.ResolveValue<Text, SyntaxStructure.Properties.DataProperty>(proxyLabelPath);
    }

    /// <summary>
    /// Resolves the radar plot definition that owns a value axis-label target, or null when the target is not a value axis label or has no radar plot definition.
    /// </summary>
    private RadarPlotDefinition? FindRadarPlotDefinitionForValueAxisLabelTarget(SetLabelVisibilityCommand command)
    {
        // Only value-axis label targets can map to a radar mode; other targets fall through to the
        // other branches.
        if (command.Target is not ValueAxisLabelCustomizationTarget) return null;
        var chartPlotDefinition = _resultInspector.FindPlotDefinition(command.PlotDefinitionKey);
        return chartPlotDefinition?.PlotDefinition as RadarPlotDefinition;
    }

    /// <summary>
    /// Hiding always gives Hidden; showing from Hidden picks OneSpoke, otherwise the current
    /// visible mode is kept so showing again does not reset it.
    /// </summary>
    private static RadarValueAxisLabelMode ResolveRadarLabelMode(RadarPlotDefinition radar, bool labelVisible) =>
        !labelVisible ? RadarValueAxisLabelMode.Hidden
            : radar.ValueAxisLabelMode == RadarValueAxisLabelMode.Hidden ? RadarValueAxisLabelMode.OneSpoke
            : radar.ValueAxisLabelMode;

    public void Execute(SetLabelVisibilityCommand command, ICommandContext ctx)
    {
        // Radar is checked first because a radar value-axis label is also a
        // ValueAxisLabelCustomizationTarget and would otherwise take the next branch.
        if (FindRadarPlotDefinitionForValueAxisLabelTarget(command) is { } radar)
        {
            var radarMode = ResolveRadarLabelMode(radar, command.LabelVisible);
            ctx.Run(ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey,
                new SetRadarValueAxisLabelModeProcess(radarMode)));
        }
        else if (command.Target is ValueAxisLabelCustomizationTarget or SeriesLabelOfTypeCustomizationTarget { Type: SeriesLabelType.Full })
        {
            var process = ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, GetPlotDefinitionProcess(command));
            ctx.Run(process);
            // Runs after the visibility change so series labels are repositioned against the
            // updated definition.
            ctx.Run(new RepositionSeriesLabelProcess(command.PlotDefinitionKey));
        }
        else if (command.Target is AllCategoryLabelOfLevelCustomizationTarget allCategoryTarget)
        {
            ctx.Run(CompositeProcess.Create<Project>([
                CreateChangeGranularityProcess(command, [allCategoryTarget.Level]),
            ]));
        }
        else if (command.Target is CompositeCustomizationTarget composite && composite.Targets.All(o => o is AllCategoryLabelOfLevelCustomizationTarget))
        {
            // ToHashSet drops repeated levels; targets here are all level targets, as checked by
            // the condition above.
            var levels = composite.Targets.OfType<AllCategoryLabelOfLevelCustomizationTarget>().Select(o => o.Level).ToHashSet();
            ctx.Run(CompositeProcess.Create<Project>([
                CreateChangeGranularityProcess(command, levels),
            ]));
        }
        else
        {
            var process = ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, GetPlotDefinitionProcess(command));
            ctx.Run(process);
        }
    }

    public IProcess<IPlotDefinition, IPlotDefinition> GetPlotDefinitionProcess(SetLabelVisibilityCommand command)
    {
        // Hiding needs no text or placement set-up, so it goes straight to the plain visibility
        // process.
        if (command.LabelVisible)
        {
            var selector = GetAxisTitleSelector(command);
            if (selector is not null)
            {
                var text = _resultInspector.FindPackage(command.PlotDefinitionKey)?
                    .Pipe(package => package.FindBySelector(selector).FirstOrDefault()?
                        .Pipe(syntaxNodePath => ResolveProxyTextContent(package, syntaxNodePath)));

                // A null text (no package or no axis node) skips this; only text that resolves and
                // is empty gets the default title filled in before showing.
                if (text is { IsEmpty: true })
                {
                    var setLabelDataProcess = new SetLabelDataProcess(TextContentSetOperation.Initial(Text.FromInline(TextRun.FromString(ChartConstants.DefaultAxisTitleLabelText))), command.Target);
                    var setLabelVisibilityProcess = new SetLabelVisibilityProcess(command.LabelVisible, command.Target);
                    // Text is set before visibility so the title never appears empty.
                    return CompositeProcess.Compose<IPlotDefinition, IPlotDefinition, IPlotDefinition>(setLabelDataProcess, setLabelVisibilityProcess);
                }
            }

            if (IsScatterTarget(command.Target))
            {
                // Scatter labels are placed outside the point when shown, before visibility is
                // switched on.
                var scatterLabelPlacementProcess = new SetLabelPlacementProcess(LabelPlacementOutside.Instance, command.Target);
                var setLabelVisibilityProcess = new SetLabelVisibilityProcess(command.LabelVisible, command.Target);
                return CompositeProcess.Compose<IPlotDefinition, IPlotDefinition, IPlotDefinition>(scatterLabelPlacementProcess, setLabelVisibilityProcess);
            }
        }

        return new SetLabelVisibilityProcess(command.LabelVisible, command.Target);
    }
}
