/*
 * Alignment of series labels placed outside: near or far.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum LabelSeriesOutsideAlignment
{
    Near,

    Far,
}
