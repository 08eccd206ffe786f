/*
 * Answers questions about which syntax nodes a page object selection result has selected, and
 * caches the answers per result instance. The cache is a ConditionalWeakTable, so an entry lives
 * only as long as its result object, and each result is treated as unchanging once queried.
 * GetSelectedNodes, GetSingleSelectedNodeOrDefault and HasSelectedNode share one CacheEntry per
 * result. Each does the least work its question needs and records what it learned for later calls.
 * Node candidates are the flattened syntax tree of a modifiable page object, and each candidate is
 * tested through NodeSelectionResolver.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Processes.Selection;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class SelectionResultInspector : ISelectionResultInspector
{
	private readonly ConditionalWeakTable<IPageObjectSelectionResult, CacheEntry> _cache = new();

	public IReadOnlySet<ISyntaxNodePath> GetSelectedNodes(IPageObjectSelectionResult selectionResult)
	{
		var cacheEntry = _cache.GetOrCreateValue(selectionResult);

		if (cacheEntry.SelectedNodes is { } selectedNodes)
			return selectedNodes;

		// Scans every candidate path once and stores the full set, which later single-node and
		// has-node queries reuse.
		var nodes = CandidateNodes(selectionResult)
			.Where(path => IsNodeSelected(selectionResult, path))
			.ToHashSet();

		cacheEntry.SelectedNodes = nodes;

		return nodes;
	}

	public ISyntaxNodePath? GetSingleSelectedNodeOrDefault(IPageObjectSelectionResult selectionResult)
	{
		var cacheEntry = _cache.GetOrCreateValue(selectionResult);

		if (cacheEntry.SelectedNodes is { } selectedNodes)
			return selectedNodes.ExclusiveOrDefault();

		// A previous scan already saw two selected nodes, so there is no single one to return.
		if (cacheEntry.MultipleSelectedNodesFound)
			return null;

		ISyntaxNodePath? selectedNode = null;

		foreach (var path in CandidateNodes(selectionResult))
		{
			if (!IsNodeSelected(selectionResult, path))
				continue;

			// On the second match the scan stops early. It records only that several nodes are
			// selected, not the full set.
			if (selectedNode is not null)
			{
				cacheEntry.HasSelectedNode = true;
				cacheEntry.MultipleSelectedNodesFound = true;
				return null;
			}

			selectedNode = path;
		}

		// A completed scan found zero or one node, so the full set is known and is cached.
		cacheEntry.SelectedNodes = selectedNode is not null
			? new HashSet<ISyntaxNodePath> { selectedNode }
			: s_noSelectedNodes;

		return selectedNode;
	}

	public bool HasSubSelections(IPageObjectSelectionResult selectionResult)
	{
		switch (selectionResult)
		{
			case TableObjectSelectionResult tableObjectSelectionResult:
				return !tableObjectSelectionResult.TableObjectSelection.ColumnSelections.IsEmpty
					|| !tableObjectSelectionResult.TableObjectSelection.RowSelections.IsEmpty
					|| !tableObjectSelectionResult.TableObjectSelection.CellSelections.IsEmpty
					|| !tableObjectSelectionResult.TableObjectSelection.NodeSelections.IsEmpty
					|| !tableObjectSelectionResult.ModifierSelectionResult.ModifierSelections.IsEmpty;
			case GanttObjectSelectionResult ganttObjectSelectionResult:
				return !ganttObjectSelectionResult.GanttObjectSelection.SwimlaneSeparator.IsEmpty
					|| HasSelectedNode(ganttObjectSelectionResult);
			case IAgendaPageObjectSelectionResult agendaPageObjectSelectionResult:
				return HasSelectedNode(agendaPageObjectSelectionResult);
			case ChartObjectSelectionResult chartObjectSelectionResult:
				return HasSelectedNode(chartObjectSelectionResult);
			case ChartLegendObjectSelectionResult chartLegendObjectSelectionResult:
				return HasSelectedNode(chartLegendObjectSelectionResult);
			case ErrorPageObjectSelectionResult or LegendPageObjectSelectionResult or SimplePageObjectSelectionResult:
				return false;
			default:
				// Any selection result type not listed here throws NotSupportedException, so each
				// new result type must be added to this switch.
				throw new NotSupportedException($"Cannot determine sub-selections for [{selectionResult.GetType()}].");
		}
	}

	public bool IsNodeSelected(IPageObjectSelectionResult selectionResult, ISyntaxNodePath path)
	{
		if (!SupportsNodeSelection(selectionResult))
			return false;

		return NodeSelectionResolver.IsNodeSelected(selectionResult, path);
	}

	private static IEnumerable<ISyntaxNodePath> CandidateNodes(IPageObjectSelectionResult selectionResult)
	{
		// Error and legend results, and results whose page object is not modifiable, contribute no
		// candidate nodes.
		return SupportsNodeSelection(selectionResult) && selectionResult.PageObjectResult is IModifiablePageObjectResult result
			? result.Package.SyntaxTree.FlattenToPaths()
			: [];
	}

	private bool HasSelectedNode(IPageObjectSelectionResult selectionResult)
	{
		var cacheEntry = _cache.GetOrCreateValue(selectionResult);

		if (cacheEntry.SelectedNodes is { } selectedNodes)
			return selectedNodes.Count > 0;

		if (cacheEntry.HasSelectedNode)
			return true;

		// Stops at the first selected node and caches only that fact. A scan that finds nothing
		// caches the empty set instead.
		if (CandidateNodes(selectionResult).Any(path => IsNodeSelected(selectionResult, path)))
		{
			cacheEntry.HasSelectedNode = true;
			return true;
		}

		cacheEntry.SelectedNodes = s_noSelectedNodes;

		return false;
	}

	private static bool SupportsNodeSelection(IPageObjectSelectionResult selectionResult)
	{
		return selectionResult is not (ErrorPageObjectSelectionResult or LegendPageObjectSelectionResult);
	}

	private static readonly IReadOnlySet<ISyntaxNodePath> s_noSelectedNodes = ImmutableHashSet<ISyntaxNodePath>.Empty;

	private sealed class CacheEntry
	{
		/// <summary>
		/// Null means the full set has not been computed yet. Once set, it answers every query.
		/// </summary>
		public IReadOnlySet<ISyntaxNodePath>? SelectedNodes;
		/// <summary>
		/// Set when a scan stopped at a second selected node.
		/// </summary>
		public bool MultipleSelectedNodesFound;
		/// <summary>
		/// True means at least one node is known to be selected even though SelectedNodes may still
		/// be null.
		/// </summary>
		public bool HasSelectedNode;
	}
}
