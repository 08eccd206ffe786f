/*
 * Title label alignment on the near side: inner or outer.
 */
namespace Dratanor.Oak.Core.Plotting.LabelPlacement;

public enum TitleNearLabelAlignment
{
    Inner,

    Outer,
}
