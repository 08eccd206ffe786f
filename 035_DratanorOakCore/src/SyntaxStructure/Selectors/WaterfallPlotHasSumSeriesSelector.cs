/*
 * Matches a waterfall plot node when at least one direct series child holds sum data, meaning a
 * single text run whose trimmed text is "s" or "S".
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class WaterfallPlotHasSumSeriesSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// Applies the same single-TextRun test as the calculation selectors but accepts either token,
    /// case-sensitively, so " S " passes and "sum" does not.
    /// </summary>
    bool DataIsSum(ISyntaxNodePath path, ISyntaxAmbientContext context)
    {
        if (path.Current.Annotation is not IWaterfallPlotSeriesAnnotation a)
        {
            return false;
        }
        var dataPointer = a.DataPointer.Resolve(path, DataPointerConstraint.NoConstraint);
        var textRun = dataPointer?.Pipe(x => x.GetData(context));
        return textRun is { } && textRun.IsSingleInline<TextRun>(out var run) && ((run.Text.Trim() == "s") || (run.Text.Trim() == "S"));
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if(path.Current.Annotation is not IWaterfallPlotSyntaxAnnotation _)
        {
            return false;
        }
        // Only direct descendants are checked; a plot with no series children returns false, and
        // Any stops at the first sum series.
        return path.GetDirectDescendents<IWaterfallPlotSeriesAnnotation>().Any(x => DataIsSum(x, ambientContext));
    }
}
