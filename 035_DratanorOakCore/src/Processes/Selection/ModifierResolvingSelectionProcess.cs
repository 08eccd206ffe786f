/*
 * Wraps another selection process and, after it changes a table's node selection, checks whether
 * the selected nodes together make up exactly one modifier. If they do, a matching
 * ModifierSelection is attached to the table selection. The inner process runs first. Its result
 * is returned unchanged when it is the same instance as the input selection or has no table node
 * selections. Otherwise only the table selection is rebuilt.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.Selection;

public sealed class ModifierResolvingSelectionProcess : ISelectionProcess
{
	private readonly ISelectionProcess _inner;
	private readonly PageObjectKey _pageObjectKey;

	public ModifierResolvingSelectionProcess(
		ISelectionProcess inner,
		PageObjectKey pageObjectKey)
	{
		_inner = inner;
		_pageObjectKey = pageObjectKey;
	}

	public PageSelection Resolve(PageSelectionResult input)
	{
		var selection = _inner.Resolve(input);

		// Reference equality marks "inner process changed nothing", so no modifier lookup runs.
		if (ReferenceEquals(selection, input.Selection))
			return selection;

		var tableSelection = selection.FindPageObjectSelection<TableObjectSelection>(_pageObjectKey);

		if (tableSelection is null || tableSelection.NodeSelections.IsEmpty)
			return selection;

		// The boolean result is ignored: on failure, modifierSelections stays empty and the table
		// keeps its node selections without modifiers.
		TryResolveAsModifierSelections(input, _pageObjectKey, tableSelection.NodeSelections, out var modifierSelections);

		return PageSelection.Create(
		[
			tableSelection.WithNodeSelectionsAndModifiers(
				tableSelection.NodeSelections,
				modifierSelections)
		]);
	}

	private static bool TryResolveAsModifierSelections(
		PageSelectionResult input,
		PageObjectKey pageObjectKey,
		ImmutableList<NodeSelection> nodeSelections,
		out ImmutableList<ModifierSelection> modifierSelections)
	{
		modifierSelections = [];

		// Paths are deduplicated first so that repeated selections of one node don't distort the
		// length comparison below.
		var selectedPaths = DistinctNodePaths(nodeSelections
			.Select(x => x.NodePath));

		// Every selected path must have a single modifier key.
		var modifierKeys = new HashSet<ModifierKey>();
		foreach (var path in selectedPaths)
		{
			if (path.GetModifierKey() is not { } pathModifierKey)
				return false;

			// Add returns true only for a new key, so the count exceeds one as soon as a second
			// distinct modifier key appears.
			if (modifierKeys.Add(pathModifierKey) && modifierKeys.Count > 1)
				return false;
		}

		// The count can only be zero here, when no paths were selected.
		if (modifierKeys.Count != 1)
			return false;

		var modifierKey = modifierKeys.First();

		if (input.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey) is not { } tableSelectionResult)
			return false;

		// Collects every selectable node in the table's syntax tree that carries the same modifier
		// key.
		var modifierPaths = DistinctNodePaths(tableSelectionResult.TableObjectResult.Package.SyntaxTree
			.FlattenToPaths()
			.Where(x => x.Current.Annotation is ISelectableAnnotation && x.GetModifierKey() == modifierKey));

		if (modifierPaths.IsEmpty)
			return false;

		// Every modifier node in the source result must be selected.
		if (selectedPaths.Length != modifierPaths.Length)
			return false;

		if (modifierPaths.Any(x => !ContainsNodePath(selectedPaths, x)))
			return false;

		var modifierSelection = new ModifierSelection(
			modifierKey,
			[],
			null);

		modifierSelections = [modifierSelection];

		return !modifierSelections.IsEmpty;
	}

	private static bool ContainsNodePath(
		ImmutableArray<ISyntaxNodePath> paths,
		ISyntaxNodePath nodePath)
	{
		return paths.Any(x => x.NodePathIsSame(nodePath));
	}

	/// <summary>
	/// Keeps the first occurrence of each path by NodePathIsSame, in input order, with a linear
	/// scan for each path.
	/// </summary>
	private static ImmutableArray<ISyntaxNodePath> DistinctNodePaths(IEnumerable<ISyntaxNodePath> paths)
	{
		var builder = ImmutableArray.CreateBuilder<ISyntaxNodePath>();

		foreach (var path in paths)
		{
			if (!builder.Any(x => x.NodePathIsSame(path)))
				builder.Add(path);
		}

		return builder.ToImmutable();
	}
}
