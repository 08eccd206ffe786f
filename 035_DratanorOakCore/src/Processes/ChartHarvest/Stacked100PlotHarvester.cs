/*
 * Turns each harvested category node of a 100% stacked plot group into a category of data points.
 * It adds the category to the vector bucket and to a plot definition builder keyed by the owner's
 * plot definition key. Auxiliary annotations directly under the plot group go to an
 * AuxiliaryHarvester against the same internal result. ToResult builds the plot definition first
 * and then derives the auxiliary results from it, so it belongs after all nodes are added.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
  public class Stacked100PlotHarvester : IPlotBuilder
  {
    private readonly AuxiliaryHarvester _auxiliaryHarvester;
    private readonly IPlotDefinitionResultBuilder _builder;
    private readonly Stacked100PlotSyntaxAnnotation _plotGroup;
    private readonly ISyntaxPackageResult _properties;
    private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;

    internal Stacked100PlotHarvester(Stacked100PlotSyntaxAnnotation plotGroup, StructureKeyIndexMap structureKeyIndexMap, IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
    {
      _plotGroup = plotGroup;

      _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
      _properties = properties;

      var plotKey = plotGroup.Owner.PlotDefinitionKey;

      _builder = PlotDefinitionResult.CreateBuilder(plotKey);

      _auxiliaryHarvester = new AuxiliaryHarvester(structureKeyIndexMap, textFlowSyntaxRenderer, properties);
    }

    public IPlotSyntaxAnnotation PlotGroup => _plotGroup;

    void IPlotBuilder.AddNode(PlotVectorBucket plotVectorBucket, ChartHarvestInternalResult r)
    {
      // A node with no series records nothing, not even its z-order.
      if (r.Series.Length == 0)
      {
        return;
      }

      var zOrder = _properties.ResolveValue<int, ZOrderProperty>(r.PlotGroupPath);

      plotVectorBucket.SetZOrder(zOrder);
      var first = r.PlotGroupPath.Current;

      var dataPoints = CreateStacked100DataPoints(r, _plotGroup, _textFlowSyntaxRenderer, _properties);

      var margin = _properties.ResolveValue<Thickness, MarginProperty>(r.PlotGroupPath);

      var bucket = new CategoryStacked100InternalResult(r.PlotGroupPath, r.StructureDimensionKey, r.VectorIndex, r.CategoryIndex, dataPoints, margin);

      // Auxiliary annotations are registered against the internal result before it is converted to
      // a category and added to the builders.
      foreach (var annotation in r.PlotGroupPath.GetDirectDescendents<IAuxiliarySyntaxAnnotation>())
      {
        var auxiliaryAnnotation = annotation.Current.Annotation as IAuxiliarySyntaxAnnotation;
        _auxiliaryHarvester.Add(annotation, auxiliaryAnnotation, bucket);
      }

      var category = bucket.ToCategory();

      plotVectorBucket.Add(category);

      // The builder receives the category key together with each data point's series index and
      // series key pair.
      _builder.Add(category, bucket.CategoryKey, bucket.DataPoints.Select(x => (x.SeriesIndex, x.SeriesKey)));
    }

    /// <summary>
    /// Produces one data point per series in input order, using the loop index as the series index.
    /// </summary>
    private static ChartDataPointInternalResult[] CreateStacked100DataPoints(ChartHarvestInternalResult result, IPlotSyntaxAnnotation groupAnnotation,
      IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer, ISyntaxPackageResult properties)
    {
      var dataPoints = new ChartDataPointInternalResult[result.Series.Length];

      var structureDimensionKey = result.StructureDimensionKey;

      var categoryIndex = result.CategoryIndex;

      for (var i = 0; i < result.Series.Length; i++)
      {
        var series = result.Series[i];

        var p = series.SeriesPath;

        // Even if there is no data in the series, do not start handling holes in stacked charts 
        var number = properties.GetDataValueAsNumber(p);
        // A missing number becomes 0 rather than a gap; series values [3, missing, 5] give points
        // [3, 0, 5].
        var value = number != null ? number.Value.Value : 0;

        var seriesAnnotation = (IPlotSeriesAnnotation)p.Current.Annotation;
        var seriesKey = result.Series[i].ValueSourceItemKey;

        var style = ChartHarvester.CreateElementStyle(groupAnnotation.PlotKind, p, groupAnnotation, seriesAnnotation, properties, groupAnnotation.ChartDirection);

        Maybe<ChartLabel> label;

        // LabelPlacementNone skips the label lookup entirely; any other placement asks
        // ChartHarvester for the series label.
        if (seriesAnnotation.LabelPlacement is LabelPlacementNone)
        {
          label = Maybe<ChartLabel>.Empty;
        }
        else
        {
          label = ChartHarvester.GetChartLabelForSeries(p, textFlowSyntaxRenderer, properties);
        }

        var dataPoint = new ChartDataPointInternalResult(p, result.VectorIndex, structureDimensionKey, seriesKey, categoryIndex, i, value, style, label);
        dataPoints[i] = dataPoint;
      }

      return dataPoints;
    }

    PlotBuilderResult IPlotBuilder.ToResult()
    {
      // The auxiliary results need the finished plot definition, so it is built first.
      var plotDefinitionResult = _builder.ToResult();

      var results = _auxiliaryHarvester.ToResults(plotDefinitionResult);

      return new PlotBuilderResult(plotDefinitionResult, results);
    }
  }
}
