/*
 * An ISeriesResult holding only a name, with no series definition behind it.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

public class AutoSeriesResult(Text name) : ISeriesResult
{
    public Text Name { get; } = name;
}
