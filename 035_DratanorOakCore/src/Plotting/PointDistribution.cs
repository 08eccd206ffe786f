/*
 * Point distribution as a flags enum with Center 0x1 and Extended 0x2, so both can be combined as
 * 0x3. A value with no flag set is 0.
 */
using System.ComponentModel;

namespace Dratanor.Oak.Core.Plotting;

[Flags]
public enum PointDistribution
{
    [Description("Center")]
    Center = 0x1,

    [Description("Extended")]
    Extended = 0x2,
}
