/*
 * Gauge values given as absolute numbers (0) or as percentages (1).
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

public enum GaugeMode
{
    Absolute = 0,
    Percentage = 1,
}
