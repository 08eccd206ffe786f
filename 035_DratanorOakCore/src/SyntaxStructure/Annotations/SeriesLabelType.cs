/*
 * Kinds of series label, with implicit values starting at zero for Default.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public enum SeriesLabelType
{
    Default,
    External,
    Full,
    ScatterPoint
}
