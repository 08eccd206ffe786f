/*
 * An axis break identified by its key, with data equality from IDataEquatable.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Plotting;

public interface IAxisBreak : IDataEquatable<IAxisBreak>
{
    AxisBreakKey AxisBreakKey { get; }
}
