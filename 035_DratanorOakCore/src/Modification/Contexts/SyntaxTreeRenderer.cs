/*
 * Turns a page object's syntax tree into an element tree by dispatching each node, by annotation
 * type, to a renderer built once in the constructor. Each node's children are rendered lazily
 * through a callback that recurses back into the general dispatcher, and null results are left out
 * of the parent's child list. Table, chart and Gantt page objects first harvest plots from their
 * package and enter through an overload that accepts only table or chart roots. Every other page
 * object starts at the root with the general dispatcher. Annotation types no case matches raise
 * NotSupportedException.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Elements;
using Dratanor.Elements.Panels;
using Dratanor.Elements.Text;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Modification.Modifiers.Renderers;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotHarvest;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public class SyntaxTreeRenderer : ISyntaxTreeRenderer
  {
    /// <summary>
    /// Renderers that need no constructor arguments are created inline. Field initializers run
    /// before the constructor body, so these already exist when the constructor wires up the
    /// composite renderers.
    /// </summary>
    private readonly AdornerSyntaxRenderer _adornerRenderer = new AdornerSyntaxRenderer();
    private readonly GanttDateAxisRenderer _dateAxisRenderer;
    private readonly IModifierSyntaxNodeRenderer<CellSyntaxAnnotation> _cellRenderer = new CellSyntaxRenderer();
    private readonly IModifierSyntaxNodeRenderer<ChevronSyntaxAnnotation> _chevronRenderer = new ChevronSyntaxRenderer();
    /// <summary>
    /// Assigned in the constructor because it depends on the text flow renderer.
    /// </summary>
    private readonly IModifierSyntaxNodeRenderer<TextCombinationSyntaxAnnotation> _textCombinationRenderer;
    private readonly IModifierSyntaxNodeRenderer<BarGaugeSyntaxAnnotation> _barGaugeSyntaxRenderer;

    private readonly IModifierSyntaxNodeRenderer<DonutGaugeSyntaxAnnotation> _donutGaugeRenderer = new DonutGaugeSyntaxRenderer();

    private readonly ChartObjectSyntaxRenderer _chartRenderer;
    /// <summary>
    /// Takes the flag repository given to the constructor.
    /// </summary>
    private readonly IModifierSyntaxNodeRenderer<FlagSyntaxAnnotation> _flagRenderer;

    private readonly IModifierSyntaxNodeRenderer<GaugeSyntaxAnnotation> _gaugeRenderer;

    private readonly IModifierSyntaxNodeRenderer<HeaderUnderlinedSyntaxAnnotation> _headerUnderlinedRenderer =
      new HeaderUnderlinedSyntaxRenderer();

    private readonly IModifierSyntaxNodeRenderer<IconSyntaxAnnotation> _iconRenderer;

    private readonly IModifierSyntaxNodeRenderer<ImageSyntaxAnnotation> _imageRenderer;
    private readonly IModifierSyntaxNodeRenderer<LegendAnnotation> _legendRenderer;
    private readonly IModifierSyntaxNodeRenderer<LegendSeriesAnnotation> _legendSeriesRenderer;
    private readonly IModifierSyntaxNodeRenderer<PieGaugeSyntaxAnnotation> _pieGaugeRenderer = new PieGaugeSyntaxRenderer();
    private readonly IModifierSyntaxNodeRenderer<RatingGaugeSyntaxAnnotation> _ratngGaugeRenderer;
    private readonly IModifierSyntaxNodeRenderer<ShapeSyntaxAnnotation> _shapeRenderer = new ShapeSyntaxRenderer();
    private readonly TableObjectSyntaxRenderer _tableRenderer;
    private readonly TextFlowSyntaxRenderer _textFlowRenderer;

    public SyntaxTreeRenderer(ITextMeasurer textMeasurer, IFlagRepository flagRepository)
    {
      _textFlowRenderer = new TextFlowSyntaxRenderer(textMeasurer);
      _textCombinationRenderer = new TextCombinationSyntaxRenderer(_textFlowRenderer);
      _iconRenderer = new IconSyntaxRenderer();
      _imageRenderer = new ImageSyntaxRenderer();
      _ratngGaugeRenderer = new RatingGaugeSyntaxRenderer();
      _flagRenderer = new FlagSyntaxRenderer(flagRepository);
      _legendRenderer = new LegendSyntaxRenderer();
      _textFlowRenderer = new TextFlowSyntaxRenderer(textMeasurer);
      _legendSeriesRenderer = new LegendSeriesSyntaxRenderer();
      // Table and chart renderers both receive the shared text flow renderer and the text
      // measurer.
      _tableRenderer = new TableObjectSyntaxRenderer(_textFlowRenderer, textMeasurer);
      _chartRenderer = new ChartObjectSyntaxRenderer(_textFlowRenderer, textMeasurer);
      _barGaugeSyntaxRenderer = new BarGaugeSyntaxRenderer(_textFlowRenderer);
      // Composed of the bar, pie and donut gauge renderers. The bar renderer is assigned on the
      // line above, and pie and donut come from field initializers, so all three are set before
      // this call.
      _gaugeRenderer = new GaugeSyntaxRenderer(_barGaugeSyntaxRenderer, _pieGaugeRenderer, _donutGaugeRenderer);
      _dateAxisRenderer = new GanttDateAxisRenderer();
    }

    /// <summary>
    /// Renders each child of the current node through the general dispatcher by extending the path
    /// with that child. Child order is kept and null elements are skipped, so a node with no
    /// renderable children gets an empty array.
    /// </summary>
    private ImmutableArray<Element> RenderChildren(ISyntaxNodePath path, ISyntaxPropertyResolver syntaxPropertyResolver)
    {
      var childrenBuilder = ImmutableArray.CreateBuilder<Element>();
      foreach (var child in path.Current.Children)
      {
        var element = RenderNode(path.Append(child), syntaxPropertyResolver);
        if (element != null)
          childrenBuilder.Add(element);
      }

      return childrenBuilder.ToImmutable();
    }

    /// <summary>
    /// Plot-aware entry for the root of table, chart and Gantt page objects. Only table and chart
    /// annotations pass the harvested plots to their renderer; any other annotation throws.
    /// Children still go through the general dispatcher without plots.
    /// </summary>
    private Element RenderNode(ISyntaxNodePath path, ISyntaxPropertyResolver properties,
      ImmutableArray<IPlot> plots)
    {
      // The lambda defers child rendering, so children are rendered only if the chosen renderer
      // invokes it.
      var childRenderer = new ModifierSyntaxNodeChildRenderer(() => RenderChildren(path, properties));

      var annotation = path.Current.Annotation;
      switch (annotation)
      {
        case TableObjectSyntaxAnnotation tableObjectSyntaxAnnotation:
          return _tableRenderer.Render(path,
            tableObjectSyntaxAnnotation,
            childRenderer,
            properties,
            plots);
        case ChartAnnotation chartSyntaxAnnotation:
          return _chartRenderer.Render(path,
            chartSyntaxAnnotation,
            childRenderer,
            properties,
            plots);
      }

      throw new NotSupportedException(annotation.GetType().ToString());
    }

    private Element RenderPageObjectDefault(IModifiablePageObjectResult modifiablePageObjectResult)
    {
      var package = modifiablePageObjectResult.Package;
      // Rendering starts at the root node of the package's syntax tree, with a property resolver
      // built from that same package.
      var path = new SyntaxNodePath(package.SyntaxTree.RootNode);
      var resolver = SyntaxPropertyResolver.From(package);
      return RenderNode(path, resolver);
    }

    private Element RenderPageObjectWithPlots(IModifiablePageObjectResult plotPageObjectResult)
    {
      var package = plotPageObjectResult.Package;
      var path = new SyntaxNodePath(package.SyntaxTree.RootNode);
      var resolver = SyntaxPropertyResolver.From(package);

      // The builder factory receives this renderer, so plot building can call back into it. The
      // harvested plots are then handed to the plot-aware overload.
      var plots = new PlotHarvester(new PlotBuilderFactory(this)).Harvest(package).Plots;
      return RenderNode(path, resolver, plots);
    }

    /// <summary>
    /// General dispatcher. In a C# switch the first matching case wins, so the order matters
    /// wherever a node's type matches more than one case; for example, a type implementing
    /// IPlotSeriesAnnotation returns null before any later case is tried. Cases that return null
    /// give no element, and because the child callback is never built into anything, their subtrees
    /// are not rendered here.
    /// </summary>
    public Element RenderNode(ISyntaxNodePath path, ISyntaxPropertyResolver syntaxPackageResult)
    {
      var childRenderer = new ModifierSyntaxNodeChildRenderer(() => RenderChildren(path, syntaxPackageResult));

      var annotation = path.Current.Annotation;
      switch (annotation)
      {
        case CellSyntaxAnnotation cellSyntaxAnnotation:
          return _cellRenderer.Render(path, cellSyntaxAnnotation, childRenderer, syntaxPackageResult);

        case HorizontalBorderSyntaxAnnotation _:
          return null;

        case ShapeSyntaxAnnotation shapeSyntaxAnnotation:
          return _shapeRenderer.Render(path, shapeSyntaxAnnotation, childRenderer, syntaxPackageResult);

        // Plot containers produce no element of their own in this tree.
        case StackedPlotSyntaxAnnotation _:
        case Stacked100PlotSyntaxAnnotation _:
        case WaterfallPlotSyntaxAnnotation _:
          return null;

        case IPlotSeriesAnnotation _:
          return null;

        case TextCombinationSyntaxAnnotation textCombinationSyntaxAnnotation:
          return _textCombinationRenderer.Render(path, textCombinationSyntaxAnnotation, childRenderer,
            syntaxPackageResult);
        case TextFlowSyntaxAnnotation textFlowSyntaxAnnotation:
          return _textFlowRenderer.Render(path, textFlowSyntaxAnnotation, childRenderer, syntaxPackageResult);
        case VerticalBorderSyntaxAnnotation _:
          return null;
        case ChevronSyntaxAnnotation chevronSyntaxAnnotation:
          return _chevronRenderer.Render(path, chevronSyntaxAnnotation, childRenderer, syntaxPackageResult);
        case IconSyntaxAnnotation iconSyntaxAnnotation:
          return _iconRenderer.Render(path, iconSyntaxAnnotation, childRenderer, syntaxPackageResult);
        case FlagSyntaxAnnotation flagSyntaxAnnotation:
          return _flagRenderer.Render(path, flagSyntaxAnnotation, childRenderer, syntaxPackageResult);

        // Rating gauges are matched ahead of the general gauge case. Moving this below would send
        // any type matching both cases to the gauge renderer.
        case RatingGaugeSyntaxAnnotation ratingGaugeSyntaxAnnotation:
          return _ratngGaugeRenderer.Render(path, ratingGaugeSyntaxAnnotation, childRenderer, syntaxPackageResult);
        case GaugeSyntaxAnnotation gaugeSyntaxAnnotation:
          return _gaugeRenderer.Render(path, gaugeSyntaxAnnotation, childRenderer, syntaxPackageResult);

        // These return null here; their renderers are held only by the composite gauge renderer.
        case BarGaugeSyntaxAnnotation _:
        case PieGaugeSyntaxAnnotation _:
        case DonutGaugeSyntaxAnnotation _:
          return null;

        case PlotSyntaxAnnotation _:
          return null;

        case PlotSeriesGraphicsAnnotation _:
          return null;

        case HeaderUnderlinedSyntaxAnnotation headerUnderlinedSyntaxAnnotation:
          return _headerUnderlinedRenderer.Render(path, headerUnderlinedSyntaxAnnotation, childRenderer,
            syntaxPackageResult);

        case HeaderUnderlinedGraphicsSyntaxAnnotation _:
          return null;

        // Catches any auxiliary annotation not matched by an earlier case.
        case IAuxiliarySyntaxAnnotation _:
          return null;

        case ValueAxisAnnotation _:
          return null;

        case LegendAnnotation legendAnnotation:
          return _legendRenderer.Render(path, legendAnnotation, childRenderer, syntaxPackageResult);

        case LegendSeriesAnnotation legendSeriesAnnotation:
          return _legendSeriesRenderer.Render(path, legendSeriesAnnotation, childRenderer, syntaxPackageResult);

        case LegendSeriesGraphicsAnnotation _:
          return null;

        case PlotCategoryAnnotation _:
          return null;

        case CategoryAxisAnnotation _:
          return null;

        case ValueAxisLabelAnnotation _:
          return null;

        case CategoryLabelAnnotation _:
          return null;

        case GridlineAnnotation _:
        case OrigoLineAnnotation _:
        case PlotCrossAnnotation _:
          return null;

        case AdornerSyntaxAnnotation adornerSyntaxAnnotation:
          return _adornerRenderer.Render(path, adornerSyntaxAnnotation, childRenderer, syntaxPackageResult);

        case ImageSyntaxAnnotation imageSyntaxAnnotation:
          return _imageRenderer.Render(path, imageSyntaxAnnotation, childRenderer, syntaxPackageResult);

        case GanttPlotAnnotation _:
          return null;

        case DateAxisAnnotation dateAxisAnnotation:
          return _dateAxisRenderer.Render(path, dateAxisAnnotation, childRenderer, syntaxPackageResult);
      }

      // A null annotation matches no case and then fails with NullReferenceException on GetType
      // rather than this exception.
      throw new NotSupportedException(annotation.GetType().ToString());
    }

    /// <summary>
    /// Table, chart and Gantt results take the plot-harvesting path; any other result is rendered
    /// from its root through the general dispatcher.
    /// </summary>
    public Element RenderPageObject(IModifiablePageObjectResult modifiablePageObjectResult)
    {
      switch (modifiablePageObjectResult)
      {
        case TableObjectResult tableObjectPropertyResult:
          return RenderPageObjectWithPlots(tableObjectPropertyResult);
        case ChartObjectResult chartObjectPropertyResult:
          return RenderPageObjectWithPlots(chartObjectPropertyResult);
        case GanttObjectResult ganttObjectPropertyResult:
          return RenderPageObjectWithPlots(ganttObjectPropertyResult);
      }

      return RenderPageObjectDefault(modifiablePageObjectResult);
    }
  }
}
