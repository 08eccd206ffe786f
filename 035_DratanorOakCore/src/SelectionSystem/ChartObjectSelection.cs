using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Represents identified page object of a chart.
/// <remarks>
/// Will be used to find the chart’s renderable on the page and collect details about its content.
/// </remarks>
/// </summary>
[PublicAPI]
public sealed class ChartObjectSelection : IPlotObjectSelection, IPageObjectSelection
{
	/// <summary>
	/// Private so every instance goes through Create or WithPlotSelection; a null plot selection is
	/// rejected here for both paths.
	/// </summary>
	private ChartObjectSelection(PageObjectKey pageObjectKey, PlotSelection plotSelection)
	{
		PageObjectKey = pageObjectKey;
		PlotSelection = plotSelection ?? throw new ArgumentNullException(nameof(plotSelection));
	}

	/// <summary>
	/// Retrieved once the page object is created.
	/// We use PageObjectKey to reference the chart’s renderable on the page.
	/// </summary>
	public PageObjectKey PageObjectKey
	{
		get;
	}

	/// <summary>
	/// Contains selections made within a chart. Includes things like series, axes, data labels, title, annotation, etc.
	/// </summary>
	public PlotSelection PlotSelection
	{
		get;
	}

	/// <summary>
	/// Explicit interface implementation so callers using the interface still get a
	/// ChartObjectSelection back, keeping the page object key.
	/// </summary>
	IPlotObjectSelection IPlotObjectSelection.WithPlotSelection(PlotSelection plotSelection)
	{
		return WithPlotSelection(plotSelection);
	}

	/// <summary>
	/// Creates new instance of <see cref="ChartObjectSelection" />.
	/// </summary>
	/// <param name="pageObjectKey">
	/// A key representing the page object.
	/// Will be used to find the chart’s renderable on the page and collect details about its content.
	/// </param>
	/// <returns> A <see cref="ChartObjectSelection" /> instance.</returns>
	/// <exception cref="ArgumentNullException">Exception thrown when invalid argument is passed.</exception>
	public static ChartObjectSelection Create(PageObjectKey pageObjectKey)
	{
		// Starts with an empty plot selection from PlotSelection.Create; items are added later
		// through WithPlotSelection.
		return new ChartObjectSelection(pageObjectKey, PlotSelection.Create());
	}

	/// <summary>
	/// Creates new instance of <see cref="ChartObjectSelection" /> with provided <see cref="PlotSelection" />.
	/// </summary>
	/// <param name="plotSelection">
	/// Contains selections made within a chart. Includes things like series, axes, data labels, title, annotation, etc.
	/// Can not be null.
	/// </param>
	/// <returns> A <see cref="ChartObjectSelection" /> instance.</returns>
	/// <exception cref="ArgumentNullException">Exception thrown when invalid argument is passed.</exception>
	public ChartObjectSelection WithPlotSelection(PlotSelection plotSelection)
	{
		// Returns a new instance instead of mutating, so earlier selections held elsewhere stay
		// unchanged. Null throws from the constructor.
		return new ChartObjectSelection(PageObjectKey, plotSelection);
	}
}
