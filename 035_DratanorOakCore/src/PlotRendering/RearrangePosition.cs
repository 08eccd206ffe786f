/*
 * Whether a rearranged item goes before or after its target.
 */
namespace Dratanor.Oak.Core.PlotRendering;

public enum RearrangePosition
{
    Before,

    After,
}
