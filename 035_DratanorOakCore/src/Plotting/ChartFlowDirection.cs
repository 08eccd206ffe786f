/*
 * The flow direction of a chart; each value carries a Description attribute with a readable name.
 */
using System.ComponentModel;

namespace Dratanor.Oak.Core.Plotting;

public enum ChartFlowDirection
{
    [Description("Left-to-right")]
    LeftToRight,

    [Description("Right-to-left")]
    RightToLeft
}
