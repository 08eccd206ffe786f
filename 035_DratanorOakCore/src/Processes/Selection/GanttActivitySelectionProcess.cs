using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.Selection
{
	/// <summary>
	///   Process that resolves a <see cref="PageSelectionResult" /> into a <see cref="PageSelection" /> holding a
	///   <see cref="GanttObjectSelection" />.
	/// </summary>
	public sealed class GanttActivitySelectionProcess : IProcess<PageSelectionResult, PageSelection>
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="GanttActivitySelectionProcess" /> class.
		/// </summary>
		/// <param name="pageObjectKey"> The page object on which the selection should be performed. </param>
		/// <param name="activityKey"> The activity that should be selected. </param>
		/// <param name="mode"> The mode in which the selection should be performed </param>
		public GanttActivitySelectionProcess(PageObjectKey pageObjectKey, Nullable<StructureDimensionKey> activityKey,
			SelectionMode mode)
		{
			PageObjectKey = pageObjectKey;
			ActivityKey = activityKey;
			Mode = mode;
		}

		/// <summary>
		///   Gets the activity that is being selected.
		/// </summary>
		public Nullable<StructureDimensionKey> ActivityKey { get; }

		/// <summary>
		///   Gets the <see cref="SelectionMode" /> to perform.
		/// </summary>
		public SelectionMode Mode { get; }

		/// <summary>
		///   Gets the page object on which the page selection should be performed.
		/// </summary>
		public PageObjectKey PageObjectKey { get; }

		private GanttObjectSelection Resolve(GanttObjectSelectionResult lastResult, GanttObjectSelection selection)
		{
			// No activity: the current selection is returned unchanged whatever the mode.
			if (ActivityKey == null)
			{
				return selection;
			}

			// Range and Union need a previous result; without one they fall through to a plain
			// single selection.
			switch (Mode)
			{
				case SelectionMode.Range:
					if (lastResult != null)
					{
						return ResolveRange(lastResult, selection, ActivityKey.Value);
					}

					break;
				case SelectionMode.Union:
					if (lastResult != null)
					{
						return ResolveUnion(lastResult, selection, ActivityKey.Value);
					}

					break;
				default:
					break;
			}

			// Replaces any selected activities with just this one.
			return selection.WithActivities(new GanttActivitySelection(ActivityKey.Value));
		}

		private GanttObjectSelection ResolveRange(GanttObjectSelectionResult lastResult, GanttObjectSelection selection,
			StructureDimensionKey key)
		{
			// Trims activities from both ends until reaching the clicked one or an already
			// selected one, keeping the span between; order is reversed by the second pass.
			var range = lastResult.GanttObjectResult.GanttObject.Structure.Activities
				.SkipWhile(x => x.StructureKey != key && !selection.Activities.Any(p => x.StructureKey == p.Key)).Reverse()
				.SkipWhile(x => x.StructureKey != key && !selection.Activities.Any(p => x.StructureKey == p.Key))
				.Select(x => new GanttActivitySelection(x.StructureKey)).ToImmutableList();
			return selection.WithActivities(range);
		}

		private GanttObjectSelection ResolveUnion(GanttObjectSelectionResult lastResult, GanttObjectSelection selection,
			StructureDimensionKey key)
		{
			// Adds to the existing activities without checking whether the key is already present.
			return selection.Activities
				.Add(new GanttActivitySelection(key))
				.Pipe(selection.WithActivities);
		}

		public PageSelection Resolve(PageSelectionResult input)
		{
			// Takes the first matching result for this page object; if none, starts an empty
			// selection.
			var gsResult = input.PageObjectSelections.OfType<GanttObjectSelectionResult>()
				.FirstOrDefault(x => x.PageObjectKey == PageObjectKey);
			var gs = gsResult?.GanttObjectSelection ?? GanttObjectSelection.Create(PageObjectKey);
			gs = Resolve(gsResult, gs);
			// The page selection ends up holding only this Gantt selection; other page object
			// selections are dropped.
			return PageSelection.Create(ImmutableList.Create<IPageObjectSelection>(gs));
		}
	}
}
