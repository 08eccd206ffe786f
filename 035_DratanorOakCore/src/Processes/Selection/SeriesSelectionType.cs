/*
 * Series selection kinds; Point is declared first, so it is the default value.
 */
namespace Dratanor.Oak.Core.Processes.Selection;

public enum SeriesSelectionType
{
    Point,
    Line,
    ScatterPoint,
    RadarCategory
}
