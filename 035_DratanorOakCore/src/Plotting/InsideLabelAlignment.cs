/*
 * How a label is aligned inside its element: at the base, center or end.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum InsideLabelAlignment
{
    Base,

    Center,

    End,
}
