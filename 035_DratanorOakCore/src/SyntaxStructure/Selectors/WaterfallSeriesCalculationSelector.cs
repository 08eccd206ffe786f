/*
 * Matches waterfall series nodes whose resolved data is a single text run equal, after trimming,
 * to the given calculation token; it tests WaterfallPlotSeriesAnnotation rather than stacklets.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class WaterfallSeriesCalculationSelector : ISyntaxNodeSelector
{
    readonly string _seriesCalculationType;

    /// <summary>
    /// A fresh instance on every access; "s" and "S" differ because the string comparison is
    /// ordinal and case-sensitive.
    /// </summary>
    public static WaterfallSeriesCalculationSelector SumSeries => new ("s");

    public static WaterfallSeriesCalculationSelector SumTotal => new ("S");

    public WaterfallSeriesCalculationSelector(string seriesCalculationType)
    {
        this._seriesCalculationType = seriesCalculationType;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not WaterfallPlotSeriesAnnotation a)
        {
            return false;
        }
        // An unresolvable pointer gives null and so false; "S " with a trailing space still
        // matches SumTotal after trimming.
        var dataPointer = a.DataPointer.Resolve(path, DataPointerConstraint.NoConstraint);
        var textRun = dataPointer?.Pipe(x => x.GetData(ambientContext));
        return textRun is { } && textRun.IsSingleInline<TextRun>(out var run) && run.Text.Trim() == _seriesCalculationType;
    }
}
