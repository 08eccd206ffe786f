/*
 * Works out which data-label selection a click on a scatter label should produce, then wraps it in
 * a plot selection for the configured plot definition. ResolveLabelSelection picks a strategy by
 * Mode: Direct selects the single point label, Cycle steps from all labels of a type down to one
 * point, and Range accumulates point labels into a composite.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectScatterSeriesLabelProcess : IProcess<PlotSelectionResult, PlotSelection>
{
	public SelectScatterSeriesLabelProcess(PlotDefinitionKey plotDefinitionKey, SeriesKey key, StructureDimensionKey dataPointKey, SeriesLabelType type, SelectionMode mode)
	{
		PlotDefinitionKey = plotDefinitionKey;
		SeriesKey = key;
		DataPointKey = dataPointKey;
		Type = type;
		Mode = mode;
	}

	public StructureDimensionKey DataPointKey { get; }

	public SelectionMode Mode { get; }
	
	public PlotDefinitionKey PlotDefinitionKey { get; }

	public SeriesKey SeriesKey { get; }

	public SeriesLabelType Type { get; }

	public PlotSelection Resolve(PlotSelectionResult input)
	{
		return ResolveLabelSelection(input)
			.Pipe(x => PlotSelection.Create(PlotDefinitionKey, x));
	}

	private ScatterDataPointLabelSelection GenerateSelectionDirect(PlotSelectionResult input)
	{
		return new ScatterDataPointLabelSelection(SeriesKey, DataPointKey, Type);
	}

	private ILabelSelection GenerateSelectionCycle(PlotSelectionResult input)
	{
		var labelSelection = input.PlotSelection.LabelSelection;

		// Matches either any single point label, or an all-labels-of-type selection whose type
		// equals Type, since && binds tighter than ||. Example: a first click yields all labels of
		// Type; a second click with the same type narrows to this point.
		if (labelSelection is ScatterDataPointLabelSelection
		    || labelSelection is SeriesLabelOfTypeSelection
		    {
			    Type: var oldType
		    }
		    && oldType == Type)
		{
			return new ScatterDataPointLabelSelection(SeriesKey, DataPointKey, Type);
		}

		return new SeriesLabelOfTypeSelection(Type);
	}

	private ILabelSelection GenerateSelectionRange(PlotSelectionResult input)
	{
		var labelSelection = input.PlotSelection.LabelSelection;

		// A lone point label is widened into a two-item composite: the earlier point followed by
		// this one.
		if (labelSelection is ScatterDataPointLabelSelection selection)
		{
			ImmutableArray<ILabelSelection> selectionArray = [selection, new ScatterDataPointLabelSelection(SeriesKey, DataPointKey, Type)];
			return CompositeLabelSelection.Create(selectionArray);
		}

		switch (labelSelection)
		{
			// An existing composite gets this point appended, without checking whether it is
			// already present.
			case CompositeLabelSelection compositeSelection:
					return compositeSelection
						.Selections
						.Add(new ScatterDataPointLabelSelection(SeriesKey, DataPointKey, Type))
						.Pipe(x =>new CompositeLabelSelection(x));
			default:
				return new ScatterDataPointLabelSelection(SeriesKey, DataPointKey, Type);
		}
	}

	private ILabelSelection ResolveLabelSelection(PlotSelectionResult input)
	{
		// When the current selection belongs to another plot, Mode is ignored and all labels of
		// Type are selected.
		if (input.PlotSelection.PlotDefinitionKey != PlotDefinitionKey)
		{
			return new SeriesLabelOfTypeSelection(Type);
		}

		return Mode switch
		{
			SelectionMode.Direct => GenerateSelectionDirect(input),
			SelectionMode.Cycle => GenerateSelectionCycle(input),
			SelectionMode.Range => GenerateSelectionRange(input),
			_ => new SeriesLabelOfTypeSelection(Type),
		};
	}
}
