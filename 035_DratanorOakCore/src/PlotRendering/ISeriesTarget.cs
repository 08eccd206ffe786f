using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// An interaction target that is tied to one chart series.
/// </summary>
public interface ISeriesTarget : IInteractionTarget
{
	/// <summary>
	/// The series key of the related series.
	/// </summary>
	SeriesKey Series { get; }
}
