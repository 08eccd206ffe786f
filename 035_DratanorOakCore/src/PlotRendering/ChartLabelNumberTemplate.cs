using System.Linq;

using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;

using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Creates chart labels from supplied values, encapsulating syntax property resolver and text content for better chart label handling.
/// </summary>
public sealed class ChartLabelNumberTemplate
{
  /// <summary>
  /// Receives the plotted value and the number of decimals the label must show, and returns the
  /// label or null.
  /// </summary>
  private readonly Func<double, int, ChartLabel> _factory;

  /// <summary>
  /// Gets an empty <see cref="ChartLabelNumberTemplate"/>, that always returns null as label.
  /// </summary>
  public static ChartLabelNumberTemplate Empty
  {
    get
    {
      // Every call returns a new instance whose factory ignores its arguments, so CreateLabel on
      // it always yields null.
      return new ChartLabelNumberTemplate(delegate
      {
        return null;
      });
    }
  }

  /// <summary>
  /// Creates a new <see cref="ChartLabelNumberTemplate"/> using supplied factory.
  /// </summary>
  /// <param name="factory">
  ///   Function used to create a <see cref="ChartLabel"/>. Never null.
  /// </param>
  public static ChartLabelNumberTemplate Create(Func<double, int, ChartLabel> factory)
  {
    return new ChartLabelNumberTemplate(factory);
  }

  /// <summary>
  /// Creates a new <see cref="ChartLabelNumberTemplate"/> configured with the supplied plot data.
  /// </summary>
  public static ChartLabelNumberTemplate Create(ISyntaxNodePath nodePath, ISyntaxPropertyResolver propertyResolver, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations, SyntaxTreeRenderer renderer)
  {
    // The format is resolved once here and captured by the factory, so every label from this
    // template shares it.
    ICompositeNumberFormat numberFormat = GetNumberFormat(nodePath, ambientContext, properties, calculations);

    // Using the factory function, create a new ChartLabelTemplate though ChartLabelModule.CreateChartLabel.
    return new ChartLabelNumberTemplate(delegate(double value, int requiredDecimals)
    {
      // Both properties below are scoped to this exact node, so label overrides never leak to
      // sibling nodes.
      var nodeSelector = new ExactNodeSelector(nodePath.Current);
      Dratanor.Data.Infrastructure.Text textBuilder = Dratanor.Data.Infrastructure.Text.FromInline(new Dratanor.Data.Infrastructure.NumberRun(new Dratanor.Data.Infrastructure.Primitives.Number(value, numberFormat), Dratanor.Data.Infrastructure.TextStyle.Empty));

      // The data property carries the number with the shared format, while the number format
      // property on number run annotations below the node applies only the required decimals to
      // it.
      var labelDataResolver = propertyResolver
        .SetProperty<DataProperty, Dratanor.Data.Infrastructure.Text>(textBuilder, nodeSelector)
        .SetProperty<NumberFormatProperty, INumberFormat>(
          new RequiredDecimalsNumberFormatValue(requiredDecimals),
          new AllSelector(
            new AnnotationTypeSelector<NumberRunAnnotation>(),
            new DescendantsOfSelector(nodeSelector)));

      return ChartLabelModule.CreateChartLabel(nodePath, renderer, labelDataResolver);
    });
  }

  /// <summary>
  /// Creates a new instance of <see cref="ChartLabelNumberTemplate"/> using the supplied factory.
  /// </summary>
  /// <param name="factory">
  ///   Function used to create a <see cref="ChartLabel"/>. Never null.
  /// </param>
  public ChartLabelNumberTemplate(Func<double, int, ChartLabel> factory)
  {
    // Throws at construction, so CreateLabel can call the factory without a null check.
    _factory = factory ?? throw new ArgumentNullException(nameof(factory));
  }

  /// <summary>
  /// Returns the data format only when the closest value axis label asks for it; every other path
  /// yields the default invariant format, so the result is never null.
  /// </summary>
  private static ICompositeNumberFormat GetNumberFormat(ISyntaxNodePath nodePath, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
  {
    ValueAxisLabelAnnotation? valueAxisLabelAnnotation = nodePath.GetClosestAnnotationOfType<ValueAxisLabelAnnotation>();

    // Label is not set to use data format => use the default invariant number format.
    if (valueAxisLabelAnnotation == null || !valueAxisLabelAnnotation.NumberFormatFromData)
    {
      return CompositeNumberFormat.DefaultInvariant;
    }

    // Find all associated series for label axis.
    ValueAxisKey valueAxisKey = valueAxisLabelAnnotation.ValueAxisKey;
    // A label outside any chart has no series to borrow a format from.
    SyntaxNodePath<ChartAnnotation>? chartPath = nodePath.GetClosest<ChartAnnotation>();
    if (chartPath == null)
    {
      return CompositeNumberFormat.DefaultInvariant;
    }

    // Memoized because the sequence is read twice, once for the filter and once for the fallback,
    // and the descendant walk is not repeated.
    var annotatedPaths = chartPath.GetDescendents<IPlotSyntaxAnnotation>().Memoize();

    // Falls back to the first plot path when no path matches the value axis.
    ICompositeNumberFormat? numberFormat =
      (from valueAxis in annotatedPaths.Where(x => x.Annotation.ValueAxisConfiguration.ValueAxisKey == valueAxisKey).DefaultIfEmpty(annotatedPaths.FirstOrDefault()).ExceptNulls()
       from series in valueAxis.GetDescendents<IPlotSeriesAnnotation>()
       select properties.ResolveValue<Dratanor.Data.Infrastructure.Text, DataProperty>(series, ambientContext, calculations)).FirstNumberFormat();

    // No series resolved to a number with a format, for example when the chart has no series.
    if (numberFormat == null)
    {
      numberFormat = CompositeNumberFormat.DefaultInvariant;
    }

    return numberFormat;
  }

  /// <summary>
  /// Creates a <see cref="ChartLabel"/> using the encapsulated factory function.
  /// </summary>
  public ChartLabel CreateLabel(double value, int requiredDecimals)
  {
    return _factory(value, requiredDecimals);
  }
}
