/*
 * Builds a new plot selection for one auxiliary shape, choosing between three modes. Union toggles
 * the shape in or out of the current selection and then compacts the result by shape type. Direct
 * selects the shape, together with its connected shapes when a plot definition is available. Any
 * other mode is handled as a range selection. Every path ends in `PlotSelection.Create` for the
 * stored plot key, and falls back to a single-shape selection when nothing better can be built.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectAuxiliaryShapesProcess : IProcess<PlotSelectionResult, PlotSelection>
{
  /// <summary>
  /// Create takes the key before the type, while the private constructor takes them the other way
  /// round, so the arguments are passed through reordered.
  /// </summary>
  public static SelectAuxiliaryShapesProcess Create(
    Modification.Modifiers.PlotDefinitionKey plotDefinitionKey,
    AuxiliaryShapeKey key,
    AuxiliaryShapeType type,
    SelectionMode mode,
    IResultInspector resultInspector
  )
  {
    return new SelectAuxiliaryShapesProcess(plotDefinitionKey, type, key, mode, resultInspector);
  }

  private SelectAuxiliaryShapesProcess(
    Modification.Modifiers.PlotDefinitionKey plotDefinitionKey,
    AuxiliaryShapeType type,
    AuxiliaryShapeKey key,
    SelectionMode mode,
    IResultInspector resultInspector
  )
  {
    _plotDefinitionKey = plotDefinitionKey;
    _shapeType = type;
    _auxShapeKey = key;
    _mode = mode;
    _resultInspector = resultInspector;
  }

  private PlotSelection CreateUnionSelection(PlotSelectionResult input)
  {
    // Without a resolved plot definition there is nothing to resolve keys against, so the existing
    // selection is returned unchanged.
    var plotDefinition = input.PlotDefinitionResult?.PlotDefinition;
    if (plotDefinition == null)
    {
      return input.PlotSelection;
    }

    var selectedKeys = input.PlotSelection.AuxiliaryShapeSelection?.ResolveKeys(plotDefinition)
      ?? Enumerable.Empty<AuxiliaryShapeKey>();
    // Toggles the clicked key: every occurrence is removed if it is already selected, otherwise it
    // is appended. For example, with {A,B} selected, clicking B gives {A} and clicking C gives
    // {A,B,C}.
    if (selectedKeys.Any(x => x == _auxShapeKey))
    {
      selectedKeys = selectedKeys.Where(x => x != _auxShapeKey);
    }
    else
    {
      selectedKeys = selectedKeys.Append(_auxShapeKey);
    }

    // MergeSelections returns null when no keys remain or none of them matches a shape, and the
    // fallback then selects just this shape.
    var newSelection = MergeSelections(selectedKeys, input)
      ?? new SingleAuxiliaryShapeSelection(_shapeType, _auxShapeKey);
    return PlotSelection.Create(_plotDefinitionKey, newSelection);
  }

  private PlotSelection CreateDirectSelection(IPlotDefinition? plotDefinition)
  {
    IAuxiliaryShapeSelection? selection = plotDefinition == null
      ? null
      : ConnectedAuxiliaryShapeSelection.Create(_shapeType, _auxShapeKey, plotDefinition);
    return PlotSelection.Create(
      _plotDefinitionKey,
      selection ?? new SingleAuxiliaryShapeSelection(_shapeType, _auxShapeKey)
    );
  }

  private PlotSelection CreateRangeSelection(PlotSelectionResult input)
  {
    if (input.PlotSelection.AuxiliaryShapeSelection is ConnectedAuxiliaryShapeSelection)
    {
      // don't allow siblings to be range-selected
      return PlotSelection.Create(_plotDefinitionKey, new SingleAuxiliaryShapeSelection(_shapeType, _auxShapeKey));
    }

    // Unlike Union, this looks up the plot through the result inspector rather than the input. It
    // uses a connected selection when one can be built and otherwise a single-shape selection.
    var plotDefinition = _resultInspector.FindPlotDefinition(_plotDefinitionKey)?.PlotDefinition;
    if (plotDefinition != null)
    {
      var connectedSelection = ConnectedAuxiliaryShapeSelection.Create(_shapeType, _auxShapeKey, plotDefinition);
      if (connectedSelection != null)
      {
        return PlotSelection.Create(_plotDefinitionKey, connectedSelection);
      }
    }
    return PlotSelection.Create(_plotDefinitionKey, new SingleAuxiliaryShapeSelection(_shapeType, _auxShapeKey));
  }

  private static IAuxiliaryShapeSelection? MergeSelections(
    IEnumerable<AuxiliaryShapeKey> selectedKeys,
    PlotSelectionResult result
  )
  {
    if (!selectedKeys.Any())
    {
      return null;
    }

    // Each key is matched against this plot's shapes. Keys with no matching shape are dropped by
    // ExceptNulls, and the survivors are grouped by shape type.
    var resultAuxShapes = result.PlotDefinitionResult?.PlotDefinition.AuxiliaryShapes
      ?? ImmutableArray<Modification.Modifiers.AuxiliaryShapes.IAuxiliaryShape>.Empty;

    // from here, convert each key to a single selection
    var selectionsByType = selectedKeys
      .Select(key => resultAuxShapes.FirstOrDefault(x => x.Key == key))
      .ExceptNulls()
      .Select(x => new SingleAuxiliaryShapeSelection(x.ShapeType, x.Key))
      .GroupBy(x => x.ShapeType);

    // Produces one selection per shape type, and more than one type becomes a composite.
    var selections = ImmutableArray.ToImmutableArray(
      selectionsByType.Select(selectionsByType =>
        TryCreateAllAuxiliariesOfTypeSelection(selectionsByType, resultAuxShapes, selectionsByType.Key)
      )
    );
    if (selections.Length == 0)
    {
      return null;
    }
    if (selections.Length == 1)
    {
      return selections[0];
    }
    return new CompositeAuxiliaryShapeSelection(selections);
  }

  private static IAuxiliaryShapeSelection? TryCreateAllAuxiliariesOfTypeSelection(
    IEnumerable<SingleAuxiliaryShapeSelection> selections,
    ImmutableArray<Modification.Modifiers.AuxiliaryShapes.IAuxiliaryShape> resultAuxiliaries,
    AuxiliaryShapeType type
  )
  {
    var selectionsOfType = ImmutableArray.ToImmutableArray(selections.Where(x => x.ShapeType == type));
    // For a plot with three shapes of a type, selecting three gives all-of-type, one gives that
    // single selection, and two gives a multi selection.
    if (selectionsOfType.Length == resultAuxiliaries.Where(x => x.ShapeType == type).Count())
    {
      return new AllAuxiliaryShapesOfTypeSelection(type);
    }
    else if (selectionsOfType.Length == 1)
    {
      return selectionsOfType[0];
    }
    return MultiAuxiliaryShapeSelection.Create(type, selectionsOfType);
  }

  public PlotSelection Resolve(PlotSelectionResult input)
  {
    var plot = _resultInspector.FindPlotDefinition(_plotDefinitionKey)?.PlotDefinition;

    // The plot looked up above is used only by Direct mode, and any mode other than Union or
    // Direct falls through to range selection.
    if (_mode == SelectionMode.Union)
    {
      return CreateUnionSelection(input);
    }
    else if (_mode == SelectionMode.Direct)
    {
      return CreateDirectSelection(plot);
    }
    else
    {
      return CreateRangeSelection(input);
    }
  }

  private readonly AuxiliaryShapeKey _auxShapeKey;
  private readonly SelectionMode _mode;
  private readonly Modification.Modifiers.PlotDefinitionKey _plotDefinitionKey;
  private readonly IResultInspector _resultInspector;
  private readonly AuxiliaryShapeType _shapeType;
}
