/*
 * Gauge drawn as a pie (0) or as a bar (1).
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

public enum GaugeType
{
    Pie = 0,

    Bar = 1,
}
