/*
 * Chart direction stored as a byte: Vertical is 0 and Horizontal is 1.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum ChartDirection : byte
{
    Vertical = 0,

    Horizontal = 1
}
