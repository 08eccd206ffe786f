/*
 * Builds a new selection of Gantt swimlane separators for one page object in response to a click
 * on one swimlane. The public Resolve looks up the previous Gantt selection for the page object,
 * or starts from an empty one. The private Resolve then chooses by mode: Range extends the
 * selection to a contiguous block of swimlanes, Union toggles the clicked swimlane, and any other
 * mode, or a missing previous result, selects only the clicked swimlane. Each branch returns a
 * fresh GanttObjectSelection in which only SwimlaneSeparator is set.
 */
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class GanttSwimlaneSeparatorSelectionProcess
	: IProcess<PageSelectionResult, SelectionSystem.PageSelection>
{
	private readonly DocumentModel.PageObjectKey _pageObjectKey;
	private readonly GanttSwimlaneKey _swimlaneKey;
	private readonly SelectionMode _mode;

	public GanttSwimlaneSeparatorSelectionProcess(
		DocumentModel.PageObjectKey PageObjectKey,
		GanttSwimlaneKey SwimlaneKey,
		SelectionMode Mode)
	{
		_pageObjectKey = PageObjectKey;
		_swimlaneKey = SwimlaneKey;
		_mode = Mode;
	}

	private SelectionSystem.GanttObjectSelection Resolve(
		GanttObjectSelectionResult? lastResult,
		SelectionSystem.GanttObjectSelection selection)
	{
		// Range and Union only apply when a previous Gantt result exists, because the range needs
		// that result's swimlane order. Otherwise control falls through to the single-separator
		// selection at the end.
		switch (_mode)
		{
			case SelectionMode.Range:
				if (lastResult is not null)
					return ResolveRange(lastResult, selection, _swimlaneKey);

				break;
			case SelectionMode.Union:
				if (lastResult is not null)
					return ResolveUnion(selection, _swimlaneKey);

				break;
		}

		return SelectionSystem.GanttObjectSelection.Create(selection.PageObjectKey) with
		{
			SwimlaneSeparator = ImmutableCollectionsMarshal.AsImmutableArray(
				[new SelectionSystem.GanttSwimlaneSeparatorSelection(_swimlaneKey)])
		};
	}

	private static SelectionSystem.GanttObjectSelection ResolveRange(
		GanttObjectSelectionResult lastResult,
		SelectionSystem.GanttObjectSelection selection,
		GanttSwimlaneKey key)
	{
		// The swimlane order comes from the previous result's Gantt structure, not from the
		// selection itself.
		var swimlaneSeparator = SelectRange(
			lastResult.GanttObjectResult.GanttObject.Structure.Swimlanes,
			selection,
			key);

		return SelectionSystem.GanttObjectSelection.Create(selection.PageObjectKey) with
		{
			SwimlaneSeparator = swimlaneSeparator
		};
	}

	private static ImmutableArray<SelectionSystem.GanttSwimlaneSeparatorSelection> SelectRange(
		ImmutableList<GanttSwimlane> swimLanes,
		SelectionSystem.GanttObjectSelection ganttObjectSelection,
		GanttSwimlaneKey swimlaneKey)
	{
		// Reinterpret exposes the currently selected separators as swimlane keys, so the loops
		// below can compare them directly with each swimlane's Key.
		var keys = ganttObjectSelection.SwimlaneSeparator.AsSpan().Reinterpret<SelectionSystem.GanttSwimlaneSeparatorSelection, GanttSwimlaneKey>();

		var index = 0;

		// Finds the first swimlane, in structure order, that is either the clicked one or already
		// selected.
		for (; index < swimLanes.Count; index++)
		{
			if (swimLanes[index].Key == swimlaneKey || keys.Contains(swimLanes[index].Key))
				break;
		}

		// Scans back from the last swimlane to the last clicked-or-selected one. For swimlanes
		// A,B,C,D,E with B selected and D clicked, index is 1 and endIndex is 3, giving B,C,D. If
		// nothing matches, index equals Count and the loop never runs, so the range is empty.
		var endIndex = swimLanes.Count - 1;

		for (; endIndex >= index; endIndex--)
		{
			if (swimLanes[endIndex].Key == swimlaneKey || keys.Contains(swimLanes[endIndex].Key))
				break;
		}

		var builder = ImmutableArray.CreateBuilder<SelectionSystem.GanttSwimlaneSeparatorSelection>();

		// Every swimlane between the two bounds is selected, including any that were not selected
		// before.
		for (var i = index; i <= endIndex; i++)
			builder.Add(new SelectionSystem.GanttSwimlaneSeparatorSelection(swimLanes[i].Key));

		return builder.ToImmutable();
	}

	private static SelectionSystem.GanttObjectSelection ResolveUnion(
		SelectionSystem.GanttObjectSelection selection,
		GanttSwimlaneKey key)
	{
		var swimlaneSeparator = new SelectionSystem.GanttSwimlaneSeparatorSelection(key);

		// Toggles the separator: clicking a selected swimlane removes it, and clicking any other
		// swimlane adds it.
		if (selection.SwimlaneSeparator.Contains(swimlaneSeparator))
		{
			var swimlaneSeparators = selection.SwimlaneSeparator.Remove(swimlaneSeparator);
			selection = SelectionSystem.GanttObjectSelection.Create(selection.PageObjectKey) with
			{
				SwimlaneSeparator = swimlaneSeparators
			};
		}
		else
		{
			var swimlaneSeparators = selection.SwimlaneSeparator.Add(swimlaneSeparator);
			selection = SelectionSystem.GanttObjectSelection.Create(selection.PageObjectKey) with
			{
				SwimlaneSeparator = swimlaneSeparators
			};
		}

		return selection;
	}

	public SelectionSystem.PageSelection Resolve(PageSelectionResult input)
	{
		// Only the first Gantt result whose key matches this page object is used.
		var lastResult = input.PageObjectSelections.OfType<GanttObjectSelectionResult>()
			.FirstOrDefault(x => x.PageObjectKey == _pageObjectKey);

		var selection = lastResult?.GanttObjectSelection ?? SelectionSystem.GanttObjectSelection.Create(_pageObjectKey);

		selection = Resolve(lastResult, selection);

		// The returned page selection holds only this Gantt object's selection, so no other page
		// object's selection is carried over.
		return SelectionSystem.PageSelection.Create(ImmutableList.Create<SelectionSystem.IPageObjectSelection>(selection));
	}
}
