/*
 * Title label alignment on the far side: inner or outer.
 */
namespace Dratanor.Oak.Core.Plotting;

public enum TitleFarLabelAlignment
{
    Inner,

    Outer,
}
