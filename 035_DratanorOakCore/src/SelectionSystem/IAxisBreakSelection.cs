/*
 * Identifies an axis break together with its value axis key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SelectionSystem;

public interface IAxisBreakSelection
{
    AxisBreakKey AxisBreakKey { get; }
    ValueAxisKey ValueAxisKey { get; }
}
