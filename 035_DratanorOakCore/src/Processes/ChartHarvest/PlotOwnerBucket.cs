/*
 * Groups the harvested chart nodes of one owner into one bucket per plot group, and gathers
 * category data and category label paths keyed by category index. Add sends each node to the
 * bucket for its plot group annotation, creating that bucket on first use. It also records the
 * category value resolved for the node. The category maps are shared by every plot group of this
 * owner, and CreatePlotCategoryAxisDefinition reads them at call time, so it should run only after
 * all nodes and labels are added. AddGridline attaches only to buckets that already exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
  internal sealed class PlotOwnerBucket
  {
    private readonly ISyntaxPackageResult _properties;
    private readonly StructureKeyIndexMap _structureKeyIndexMap;
    private readonly IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> _textFlowSyntaxRenderer;
    /// <summary>
    /// Kept in creation order; GetPlotGroupBucket searches it linearly by reference equality of the
    /// plot group annotation.
    /// </summary>
    private readonly LinkedList<PlotGroupBucket> _plotGroupBuckets = new LinkedList<PlotGroupBucket>();
    /// <summary>
    /// Category index to resolved category content; a later node with the same index overwrites the
    /// earlier value.
    /// </summary>
    private Dictionary<int, ITextContent> _categoryData = new Dictionary<int, ITextContent>();
    /// <summary>
    /// Category index to label node path; a later AddCategoryLabel for the same index replaces the
    /// earlier path.
    /// </summary>
    private Dictionary<int, ISyntaxNodePath> _categoryLabels = new Dictionary<int, ISyntaxNodePath>();

    public PlotOwnerBucket(
      ISyntaxNodeProducer owner,
      StructureKeyIndexMap structureKeyIndexMap,
      IModifierSyntaxNodeRenderer<TextFlowSyntaxAnnotation> textFlowSyntaxRenderer,
      ISyntaxPackageResult properties)
    {
      Owner = owner ?? throw new ArgumentNullException(nameof(owner));
      _structureKeyIndexMap = structureKeyIndexMap;
      _textFlowSyntaxRenderer = textFlowSyntaxRenderer;
      _properties = properties;
    }

    /// <summary>
    /// Empty until AddCategoryAxis, which allows it to be set only once.
    /// </summary>
    public Maybe<CategoryAxisVisual> CategoryAxisVisual { get; private set; }

    public int Count => _plotGroupBuckets.Count;

    public ISyntaxNodeProducer Owner { get; }

    public IEnumerable<PlotGroupBucket> PlotGroupBuckets => _plotGroupBuckets;

    /// <summary>
    /// Non-date content gives null, which GetCategoryDates uses to fill the same slots it uses for
    /// indices that have no data.
    /// </summary>
    private DateTime? ContentAsDate(ITextContent textContent)
    {
      if (!(textContent is DateTimeRun dateTimeRun))
      {
        return null;
      }

      return dateTimeRun.Timestamp.Value;
    }

    /// <summary>
    /// Non-number content gives NaN, the same marker GetCategoryValues uses for indices that have
    /// no data.
    /// </summary>
    private double ContentAsNumber(ITextContent textContent)
    {
      if (!(textContent is NumberRun numberRun))
      {
        return double.NaN;
      }

      return numberRun.Number.Value;
    }

    /// <summary>
    /// Takes the format of the first label, in the dictionary's enumeration order, whose data
    /// resolves as a date. If no label resolves that way, it falls back to the current locale's
    /// default format.
    /// </summary>
    private DateFormat GetCategoryDateFormat()
    {
      return _categoryLabels.Select(x =>
        _properties.GetDataValueAsDate(x.Value)
      ).Where(x => x.HasValue).Select(x => x.Value.Format).FirstOrDefault() ?? DateFormat.CreateDefaultFromCurrentLocale();
    }

    private ChartLabelDateTemplate GetCategoryDateLabelTemplate()
    {
      var dateFormat = GetCategoryDateFormat();
      // This is the first path in the dictionary's enumeration order, not necessarily the label
      // for index 0.
      var firstCategoryLabel = _categoryLabels.Values.MaybeFirst();

      if (firstCategoryLabel.HasValue &&
          firstCategoryLabel.Value.Current.Annotation is CategoryLabelAnnotation annotation)
      {
        // Each generated tick label is a copy of the first label path, with its head annotation
        // pointing at the concrete date and level. The tick therefore renders through the same
        // renderer and properties as the authored label.
        return new ChartLabelDateTemplate(dateFormat, (x, level) => 
        {
          var newLabelNode = firstCategoryLabel.Value.ReplaceHeadAnnotation(annotation.WithDataPointer(new ConcreteDataPointer(x)).WithLevel(level));
          return ChartLabelFactory.Create(firstCategoryLabel.Value, newLabelNode, _textFlowSyntaxRenderer.AsRenderer(), _properties);
        });
      }

      // Without a usable CategoryLabelAnnotation, the template still exists but produces no
      // labels.
      return new ChartLabelDateTemplate(dateFormat, (_, __) => Maybe<ChartLabel>.Empty);
    }

    private ImmutableArray<DateTime?> GetCategoryDates()
    {
      if (_categoryData.Keys.Count == 0)
      {
        return ImmutableArray<DateTime?>.Empty;
      }

      // The result is dense from index 0 to the largest key, so its length is max + 1. For
      // example, keys {0, 2} give [d0, null, d2].
      var categoryCount = _categoryData.Keys.Max();

      var values = Enumerable.Range(0, categoryCount + 1).Select(i =>
      {
        if (!_categoryData.TryGetValue(i, out var value))
        {
          return (DateTime?)null;
        }

        return ContentAsDate(value);
      });

      return values.ToImmutableArray();
    }

    /// <summary>
    /// Builds one entry per index from 0 to the largest label key, leaving Empty for gaps; keys {1,
    /// 3} give [Empty, L1, Empty, L3].
    /// </summary>
    private ImmutableArray<Maybe<ChartLabel>> GetCategoryLabels()
    {
      if (_categoryLabels.Keys.Count == 0)
      {
        return ImmutableArray<Maybe<ChartLabel>>.Empty;
      }


      var categoryCount = _categoryLabels.Keys.Max();

      // The capacity is exactly max + 1 and the loop adds exactly that many entries.
      // MoveToImmutable needs this, because it throws unless the count equals the capacity.
      var labelsBuilder = ImmutableArray.CreateBuilder<Maybe<ChartLabel>>(categoryCount + 1);

      for (var i = 0; i <= categoryCount; i++)
      {
        Maybe<ChartLabel> chartLabel;

        if (_categoryLabels.TryGetValue(i, out var syntaxNodePath))
        {
          chartLabel = ChartLabelFactory.Create(syntaxNodePath, _textFlowSyntaxRenderer.AsRenderer(), _properties);
        }
        else
        {
          chartLabel = Maybe<ChartLabel>.Empty;
        }

        labelsBuilder.Add(chartLabel);
      }

      var labels = labelsBuilder.MoveToImmutable();

      return labels;
    }

    private ChartLabelNumberTemplate GetCategoryLabelTemplate()
    {
      var numberFormat = GetCategoryValueNumberFormat();
      var firstCategoryLabel = _categoryLabels.Values.MaybeFirst();

      if (firstCategoryLabel.HasValue && 
        firstCategoryLabel.Value.Current.Annotation is CategoryLabelAnnotation annotation)
      {
        // Wraps each axis value in a NumberRun using the format shared by the category labels,
        // then renders it through a copy of the first label path, as the date template does.
        return new ChartLabelNumberTemplate(value => 
        {
          var content = new NumberRun(new Number(value, numberFormat), TextStyle.Empty);
          var newLabelNode = firstCategoryLabel.Value.ReplaceHeadAnnotation(annotation.WithDataPointer(new ConcreteDataPointer(content)));

          return ChartLabelFactory.Create(firstCategoryLabel.Value, newLabelNode, _textFlowSyntaxRenderer.AsRenderer(), _properties);
        });
      }

      return new ChartLabelNumberTemplate(x => Maybe<ChartLabel>.Empty);
    }

    private ICompositeNumberFormat GetCategoryValueNumberFormat()
    {
      // The first label whose data resolves as a number supplies the format; otherwise
      // CompositeNumberFormat.Default is used.
      var format = _categoryLabels.Select(x =>
        _properties.GetDataValueAsNumber(x.Value)
      ).Where(x => x != null).Select(x => x.Value.CompositeFormat).FirstOrDefault();

      return format ?? CompositeNumberFormat.Default;
    }

    private ImmutableArray<double> GetCategoryValues()
    {
      if (_categoryData.Keys.Count == 0)
      {
        return ImmutableArray<double>.Empty;
      }

      // Same dense layout as the dates: keys {1} with value 4 give [NaN, 4].
      var categoryCount = _categoryData.Keys.Max();

      var values = Enumerable.Range(0, categoryCount + 1).Select(i =>
      {
        if(!_categoryData.TryGetValue(i, out var value))
        {
          return double.NaN;
        }

        return ContentAsNumber(value);
      });

      return values.ToImmutableArray();
    }

    private PlotGroupBucket GetPlotGroupBucket(IPlotSyntaxAnnotation plotGroup)
    {
      foreach (var plotBucket in _plotGroupBuckets)
      {
        if (plotBucket.PlotGroup == plotGroup)
        {
          return plotBucket;
        }
      }

      // No existing bucket matched, so a builder is chosen by annotation type. Waterfall, stacked
      // and stacked-100 annotations get their own harvesters, and any other annotation gets a
      // ClusteredPlotBuilder.
      var plotHarvester = plotGroup switch
      {
        WaterfallPlotSyntaxAnnotation waterfallPlot => new WaterfallPlotHarvester(waterfallPlot, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties),
        StackedPlotSyntaxAnnotation stackedPlot => new StackedPlotHarvester(stackedPlot, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties),
        Stacked100PlotSyntaxAnnotation stacked100Plot => new Stacked100PlotHarvester(stacked100Plot, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties),
        _ => (IPlotBuilder)new ClusteredPlotBuilder(plotGroup, _structureKeyIndexMap, _textFlowSyntaxRenderer, _properties)
      };

      var bucket = new PlotGroupBucket(plotGroup, plotHarvester, _textFlowSyntaxRenderer, _properties);
      _plotGroupBuckets.AddLast(bucket);

      return bucket;
    }

    /// <summary>
    /// Only value and date category axes need per-category data. Any other configuration returns
    /// without recording anything.
    /// </summary>
    private void HarvestCategoryValues(ISyntaxNodePath plotPath, int categoryIndex,
      ICategoryAxisConfiguration categoryAxisConfiguration)
    {
      DataPointerConstraint constraint;

      switch (categoryAxisConfiguration)
      {
        case ValueCategoryAxisConfiguration valueConfiguration:
          constraint = valueConfiguration.CategoryValueConstraint;
          break;
        case DateCategoryAxisConfiguration dateConfiguration:
          constraint = dateConfiguration.CategoryValueConstraint;
          break;
        default:
          return;
      }

      var resolveResult = _properties.GetDataValue(plotPath, constraint);

      // An unresolved value leaves the index unset, so it later reads as NaN or null unless
      // another node fills it.
      if (!resolveResult.HasValue)
      {
        return;
      }

      _categoryData[categoryIndex] = resolveResult.Value;
    }

    internal void AddAxis(IPlotSyntaxAnnotation group, ISyntaxNodePath nodePath,
      ValueAxisAnnotation valueAxisAnnotation, ClippingAxisStyle clippingAxisStyle)
    {
      // Creates the plot group bucket if needed, so an axis may arrive before any data node for
      // its group.
      var bucket = GetPlotGroupBucket(group);
      bucket.SetAxis(nodePath, valueAxisAnnotation, clippingAxisStyle);
    }

    internal void AddCategoryAxis(CategoryAxisVisual categoryAxisVisual)
    {
      // The duplicate check comes before the null check, so a second call fails as a duplicate
      // even when its argument is null.
      if (CategoryAxisVisual.HasValue)
      {
        throw new InvalidOperationException("Category axis already set");
      }

      if(categoryAxisVisual == null)
      {
        throw new ArgumentNullException(nameof(categoryAxisVisual));
      }

      CategoryAxisVisual = new Maybe<CategoryAxisVisual>(categoryAxisVisual);
    }

    internal void AddCategoryLabel(int categoryIndex, ISyntaxNodePath nodePath)
    {
      _categoryLabels[categoryIndex] = nodePath;
    }

    internal void AddGridline(ISyntaxNodePath nodePath, GridlineAnnotation gridlineAnnotation)
    {
      var producer = gridlineAnnotation.Producer;

      // Matches on the producer of the annotation at the head of nodePath. If no bucket for that
      // producer exists yet, the gridline is silently dropped.
      var group = _plotGroupBuckets.Where(x => x.PlotGroup.Producer == nodePath.Current.Annotation.Producer).MaybeFirst();

      if (!group.HasValue)
      {
        return;
      }

      group.Value.Gridline = new Maybe<ISyntaxNodePath>(nodePath);
    }

    public void Add(ChartHarvestInternalResult chartNode)
    {
      var bucket = GetPlotGroupBucket(chartNode.Annotation);
      bucket.AddNode(chartNode);

      // Category values are collected per owner, not per plot group, so groups sharing category
      // indices share these values.
      HarvestCategoryValues(chartNode.PlotGroupPath, chartNode.CategoryIndex,
        chartNode.Annotation.CategoryAxisConfiguration);
    }

    public ICategoryAxisDefinition CreatePlotCategoryAxisDefinition(IPlotSyntaxAnnotation plotGroupAnnotation)
    {
      // Picks the axis kind from the group's configuration. Plain categories use labels, value
      // axes use numbers plus a number label template, and date axes use dates plus a date label
      // template; any other configuration throws.
      switch (plotGroupAnnotation.CategoryAxisConfiguration)
      {
        case CategoryAxisConfiguration categoryConfiguration:
        {
          var categoryLabels = GetCategoryLabels();

          return new CategoryAxisDefinition(
            categoryConfiguration.PointDistribution,
            categoryLabels);
        }
        case ValueCategoryAxisConfiguration valueConfiguration:
        {
          var categoryValues = GetCategoryValues();

          var categoryLabelNumberTemplate = GetCategoryLabelTemplate();

          return new ValueCategoryAxisDefinition(
            categoryValues, 
            valueConfiguration.MinValue, 
            valueConfiguration.MaxValue, 
            valueConfiguration.MajorValue, 
            categoryLabelNumberTemplate);
        }
        case DateCategoryAxisConfiguration dateConfiguration:
        {
          var dates = GetCategoryDates();

          var categoryLabelDateTemplate = GetCategoryDateLabelTemplate();

          return new DateCategoryAxisDefinition(
              dates,
            dateConfiguration.MinValue, 
            dateConfiguration.MaxValue, 
            categoryLabelDateTemplate);
        }
        default:
          throw new NotImplementedException(plotGroupAnnotation.CategoryAxisConfiguration.GetType().Name + " is not implemented.");
      }
    }
  }
}
