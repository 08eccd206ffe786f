/*
 * Axis kinds normal, percent or funnel, with Normal as the default.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.Primitives;

public enum AxisType
{
    Normal,
    Percent,
    Funnel
}
