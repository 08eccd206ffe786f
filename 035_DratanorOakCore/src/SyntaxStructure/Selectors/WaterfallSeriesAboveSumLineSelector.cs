using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Matches waterfall series nodes whose annotation is a WaterfallPlotSeriesAnnotation with
/// AboveSumLine set to true; other annotation types are rejected.
/// </summary>
public sealed class WaterfallSeriesAboveSumLineSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is WaterfallPlotSeriesAnnotation { AboveSumLine: true };
    }
}
