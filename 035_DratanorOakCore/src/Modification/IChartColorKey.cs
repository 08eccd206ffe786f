using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification;

/// <summary>
/// How a chart series is coloured: automatically, from a colour scheme or with a single colour.
/// </summary>
public interface IChartColorKey : IDataEquatable<IChartColorKey>
{
}
