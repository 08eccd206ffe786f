namespace Dratanor.Oak.Core.PlotRendering;

using System.Collections.Generic;

/// <summary>
/// Provides guides on axes.
/// </summary>
public interface IAxisGuide
{
	/// <summary>
	/// Returns the positions of the major tick marks.
	/// </summary>
	IEnumerable<double> GetMajorTickmarks();
}
