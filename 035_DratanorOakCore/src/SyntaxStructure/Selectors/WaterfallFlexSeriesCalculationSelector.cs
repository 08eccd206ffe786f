/*
 * Matches waterfall stacklet nodes whose resolved data is a single text run equal, after trimming,
 * to a series-calculation token; the two static properties supply the "s" and "S" tokens.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class WaterfallFlexSeriesCalculationSelector : ISyntaxNodeSelector
{
    readonly string _seriesCalculationToken;

    /// <summary>
    /// Each access builds a new selector, so instances are not shared; the token test is ordinal
    /// and case-sensitive, so "s" and "S" select different stacklets.
    /// </summary>
    public static WaterfallFlexSeriesCalculationSelector SumSeries => new ("s");

    public static WaterfallFlexSeriesCalculationSelector SumTotal => new ("S");

    public WaterfallFlexSeriesCalculationSelector(string token)
    {
        _seriesCalculationToken = token;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not WaterfallPlotStackletAnnotation a)
        {
            return false;
        }
        // No constraint is put on the pointer; if it resolves to null, textRun stays null and the
        // node is rejected.
        var dataPointer = a.DataPointer.Resolve(path, DataPointerConstraint.NoConstraint);
        var textRun = dataPointer?.Pipe(x => x.GetData(ambientContext));
        // Only data that is exactly one TextRun inline qualifies; " s " matches SumSeries after
        // trimming, while multi-run content never matches.
        return textRun is { } && textRun.IsSingleInline<TextRun>(out var run) && run.Text.Trim() == _seriesCalculationToken;
    }
}
