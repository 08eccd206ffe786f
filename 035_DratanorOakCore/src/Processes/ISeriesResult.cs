using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Has a name to be used for series labels, etc.
/// </summary>
public interface ISeriesResult
{
    /// <summary>
    /// The text used as this series' label.
    /// </summary>
    Text Name { get; }
}
