/*
 * Selects a set of gantt columns on one page object. The input is ignored, and the result always
 * holds exactly these columns. An empty key set yields an empty column selection.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// Creates a <see cref="PageSelection"/> containing the specified gantt columns.
/// </summary>
public sealed class GanttColumnsSelectionProcess (DocumentModel.PageObjectKey PageObjectKey, ImmutableHashSet<Tables.StructureDimensionKey> ColumnKeys)
  : ISelectionProcess
{
  public PageSelection Resolve (PageSelectionResult input)
  {
    SelectionSystem.GanttObjectSelection selection = SelectionSystem.GanttObjectSelection.Create (PageObjectKey) with
    {
      Columns = [.. ColumnKeys.Select (x => new SelectionSystem.GanttColumnSelection (x))]
    };
    return PageSelection.Create ([selection]);
  }
}
