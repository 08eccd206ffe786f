/*
 * Turns a syntax tree into renderable elements. RenderPageObject is the entry point: table, chart
 * and gantt results first have their plots harvested, other results get an empty plot list, and
 * the root node goes to the private RenderNode overload, which handles page-level annotations.
 * Nested nodes go through the public RenderNode and RenderChildren. Most node renderers are handed
 * a ModifierSyntaxNodeChildRenderer built from the path, the properties and this instance. The
 * text-flow and flag renderers are built once and shared by every call.
 */
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Text;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Renderers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotHarvest;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class SyntaxTreeRenderer
{
    /// <summary>
    /// Created once from the flag repository and reused for every flag node.
    /// </summary>
    private readonly FlagSyntaxRenderer _flagRenderer;

    /// <summary>
    /// Wraps the text measurer; it renders text-flow nodes and is also handed to the bar gauge
    /// renderer.
    /// </summary>
    private readonly TextFlowSyntaxRenderer _textFlowRenderer;

    public SyntaxTreeRenderer(ITextMeasurer textMeasurer, IFlagRepository flagRepository)
    {
        _textFlowRenderer = new TextFlowSyntaxRenderer(textMeasurer);
        _flagRenderer = new FlagSyntaxRenderer(flagRepository);
    }

    /// <summary>
    /// Handles only annotations that can sit at the root of a page object, passing the harvested
    /// plots to the table, gantt and chart renderers. Anything else throws NotSupportedException
    /// naming the annotation type, so unlike the public overload this one never returns null.
    /// </summary>
    private Element RenderNode(SyntaxNodePath path, ISyntaxPropertyResolver properties, ImmutableArray<IPlot> plots)
    {
        // Built up front for every node, even chart nodes, whose renderer does not take it.
        var modifierSyntaxNodeChildRenderer = new ModifierSyntaxNodeChildRenderer(path, properties, this);
        var annotation = path.Current.Annotation;

        switch (annotation)
        {
            case TableObjectSyntaxAnnotation tableObjectSyntaxAnnotation:
                return TableObjectSyntaxRenderer.Render(path, tableObjectSyntaxAnnotation,
                    modifierSyntaxNodeChildRenderer, properties, plots);
            case GanttObjectSyntaxAnnotation ganttObjectSyntaxAnnotation:
                return GanttObjectSyntaxRenderer.Render(path, ganttObjectSyntaxAnnotation,
                    modifierSyntaxNodeChildRenderer, properties, plots);
            case ChartAnnotation chartAnnotation:
                return ChartObjectSyntaxRenderer.Render(path, properties, plots);
            case AgendaPageObjectAnnotation agendaPageObjectAnnotation:
                return AgendaRenderer.Render(path, agendaPageObjectAnnotation, modifierSyntaxNodeChildRenderer,
                    properties);
            case LegendAnnotation legendAnnotation:
                // LegendAnnotation is handled by both overloads, so a legend can be a page root or
                // a nested node.
                return LegendSyntaxRenderer.Render(path, legendAnnotation, modifierSyntaxNodeChildRenderer, properties);
        }

        throw new NotSupportedException(annotation.GetType().ToString());
    }

    /// <summary>
    /// Used for agenda pages and any result type not matched in RenderPageObject; these roots get
    /// no plots.
    /// </summary>
    private Element RenderPageObjectDefault(IModifiablePageObjectResult modifiablePageObjectResult)
    {
        var syntaxPackageResult = modifiablePageObjectResult.Package;

        // Rendering starts at the tree's root, with properties built from the package.
        var path = new SyntaxNodePath(syntaxPackageResult.SyntaxTree.RootNode);
        var properties = SyntaxPropertyResolver.From(syntaxPackageResult);

        return RenderNode(path, properties, ImmutableArray<IPlot>.Empty);
    }

    private Element? RenderPageObjectWithPlots(IModifiablePageObjectResult plotPageObjectResult)
    {
        var syntaxPackageResult = plotPageObjectResult.Package;
        var path = new SyntaxNodePath(syntaxPackageResult.SyntaxTree.RootNode);
        var properties = SyntaxPropertyResolver.From(syntaxPackageResult);

        // The harvester also receives this renderer, and only the Plots of its result are used
        // here.
        var plots = PlotHarvester.Harvest(syntaxPackageResult, this).Plots;

        return RenderNode(path, properties, plots);
    }

    /// <summary>
    /// Renders each child, in order, on a path extended with TraverseFakeChild. Skippable children
    /// come back null and are dropped, so the array can be shorter than Children or empty.
    /// </summary>
    public ImmutableArray<Element> RenderChildren(ISyntaxNodePath path, ISyntaxPropertyResolver syntaxPropertyResolver) =>
        path
            .Current.Children.Select(child => RenderNode(path.TraverseFakeChild(child), syntaxPropertyResolver))
            .ExceptNulls()
            .ToImmutableArray();

    /// <summary>
    /// Handles the nodes found inside a page object. It returns null without rendering for
    /// annotations listed in IsSkippable and throws NotSupportedException for any other unmatched
    /// annotation, so a new annotation type needs either an arm or a place in that list.
    /// </summary>
    public Element? RenderNode(ISyntaxNodePath path, ISyntaxPropertyResolver properties)
    {
        var modifierSyntaxNodeChildRenderer = new ModifierSyntaxNodeChildRenderer(path, properties, this);
        var annotation = path.Current.Annotation;

        // Arms are tested top to bottom and the first match wins, so a broad pattern placed above
        // a narrower one would capture its annotations. Agenda level-chapter graphics, agenda
        // page-number chapters, gantt activities and swimlanes are passed straight to
        // RenderToSingleChild. The agenda label renderer gets this instance, and the bar gauge
        // gets the shared text-flow renderer instead of the child renderer.
        return annotation switch
        {
            CellSyntaxAnnotation cellSyntaxAnnotation =>
                CellSyntaxRenderer.Render(path, cellSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),

            CellLabelAnnotation cellLabelAnnotation => CellLabelRenderer.Render(path, cellLabelAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            GraphicsLabelAnnotation graphicsLabelAnnotation => GraphicsLabelRenderer.Render(path,
                graphicsLabelAnnotation, modifierSyntaxNodeChildRenderer, properties),
            ShapeSyntaxAnnotation shapeSyntaxAnnotation => ShapeSyntaxRenderer.Render(path, shapeSyntaxAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            TextFlowSyntaxAnnotation textFlowSyntaxAnnotation => _textFlowRenderer.Render(path, properties),
            ChevronSyntaxAnnotation chevronSyntaxAnnotation => ChevronSyntaxRenderer.Render(path,
                chevronSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            IconSyntaxAnnotation iconSyntaxAnnotation => IconSyntaxRenderer.Render(path, iconSyntaxAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            FlagSyntaxAnnotation flagSyntaxAnnotation => _flagRenderer.Render(path, flagSyntaxAnnotation, properties),
            RatingGaugeSyntaxAnnotation ratingGaugeSyntaxAnnotation => RatingGaugeSyntaxRenderer.Render(path,
                ratingGaugeSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            HarveyBallSyntaxAnnotation harveyBallSyntaxAnnotation => HarveyBallSyntaxRenderer.Render(path,
                harveyBallSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            BarGaugeSyntaxAnnotation barGaugeSyntaxAnnotation => BarGaugeSyntaxRenderer.Render(path,
                barGaugeSyntaxAnnotation, _textFlowRenderer, properties),
            PieGaugeSyntaxAnnotation pieGaugeSyntaxAnnotation => PieGaugeSyntaxRenderer.Render(path,
                pieGaugeSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            DonutGaugeSyntaxAnnotation donutGaugeSyntaxAnnotation => DonutGaugeSyntaxRenderer.Render(path,
                donutGaugeSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            AgendaLabelSyntaxAnnotation agendaLabelSyntaxAnnotation => AgendaLabelRenderer.Render(path, this,
                properties),
            AgendaChapterAnnotation agendaChapterAnnotation => AgendaRenderer.Render(path, agendaChapterAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            AgendaLevelChapterGraphicsAnnotation or AgendaPageNumberChapterAnnotation =>
                modifierSyntaxNodeChildRenderer.RenderToSingleChild(),
            AgendaColumnAnnotation agendaColumnAnnotation => AgendaRenderer.Render(path, agendaColumnAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            HeaderUnderlinedSyntaxAnnotation headerUnderlinedSyntaxAnnotation => HeaderUnderlinedSyntaxRenderer.Render(
                path, headerUnderlinedSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            LegendAnnotation legendAnnotation => LegendSyntaxRenderer.Render(path, legendAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            LegendSeriesAnnotation legendSeriesAnnotation => LegendSeriesSyntaxRenderer.Render(path,
                legendSeriesAnnotation, modifierSyntaxNodeChildRenderer, properties),
            AdornerSyntaxAnnotation adornerSyntaxAnnotation => AdornerSyntaxRenderer.Render(path,
                adornerSyntaxAnnotation, modifierSyntaxNodeChildRenderer, properties),
            ImageSyntaxAnnotation imageSyntaxAnnotation => ImageSyntaxRenderer.Render(path, imageSyntaxAnnotation,
                modifierSyntaxNodeChildRenderer, properties),
            GanttCellLabelAnnotation ganttCellLabelAnnotation => GanttCellLabelRenderer.Render(path,
                ganttCellLabelAnnotation, modifierSyntaxNodeChildRenderer, properties),
            GanttActivityAnnotation or GanttSwimlaneAnnotation => modifierSyntaxNodeChildRenderer
                .RenderToSingleChild(),
            _ => IsSkippable(annotation) ? null : throw new NotSupportedException(annotation.GetType().ToString())
        };

        // Annotations listed here, including plot, axis, gridline and category nodes and any
        // auxiliary or plot-series interface, are left out of the element tree silently instead of
        // failing.
        bool IsSkippable(ISyntaxNodeAnnotation annotation)
        {
            return annotation is HorizontalBorderSyntaxAnnotation or StackedPlotSyntaxAnnotation
                or Stacked100PlotSyntaxAnnotation or WaterfallPlotSyntaxAnnotation or IPlotSeriesAnnotation
                or VerticalBorderSyntaxAnnotation or PlotSyntaxAnnotation or PlotSeriesGraphicsAnnotation
                or HeaderUnderlinedGraphicsSyntaxAnnotation or IAuxiliarySyntaxAnnotation or ValueAxisAnnotation
                or LegendSeriesGraphicsAnnotation or PlotCategoryAnnotation or CategoryAxisAnnotation
                or ValueAxisLabelAnnotation or CategoryLabelAnnotation or GridlineAnnotation or OrigoLineAnnotation
                or PlotCrossAnnotation or DateAxisAnnotation or GanttPlotAnnotation;
        }
    }

    /// <summary>
    /// Table, chart and gantt results need their plots harvested. The agenda arm and the fallback
    /// both call RenderPageObjectDefault, so they give the same result.
    /// </summary>
    public Element? RenderPageObject(IModifiablePageObjectResult modifiablePageObjectResult) =>
        modifiablePageObjectResult switch
        {
            TableObjectResult tableObjectResult => RenderPageObjectWithPlots(tableObjectResult),
            ChartObjectResult chartObjectResult => RenderPageObjectWithPlots(chartObjectResult),
            GanttObjectResult ganttObjectResult => RenderPageObjectWithPlots(ganttObjectResult),
            AgendaPageObjectResult agendaPageObjectResult => RenderPageObjectDefault(agendaPageObjectResult),
            _ => RenderPageObjectDefault(modifiablePageObjectResult)
        };
}
