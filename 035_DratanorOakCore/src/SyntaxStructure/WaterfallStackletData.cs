/*
 * Holds the result of analyzing one waterfall stacklet: its series, glue and force-to-base flags,
 * its sum status, and a Value that stays null when no value was worked out.
 */
using System.Diagnostics;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

[DebuggerDisplay("Stacklet: {Value}")]
public sealed record WaterfallStackletData(
    SeriesKey SeriesKey,
    int SeriesIndex,
    bool HasGlue,
    bool HasForceToBase,
    SumStatus SumStatus,
    double? Value,
    SyntaxNodePath<WaterfallPlotStackletAnnotation> NodePath)
{
}
