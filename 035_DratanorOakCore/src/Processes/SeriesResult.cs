/*
 * An ISeriesResult that keeps its series definition and a name; Key reads through to the
 * definition's key.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Processes;

public class SeriesResult(SeriesDefinition series, Text name) : ISeriesResult
{
    public SeriesKey Key => Series.Key;
    public Text Name { get; } = name;
    public SeriesDefinition Series { get; } = series;
}
