/*
 * Selects the category axis title of the given plot regardless of the incoming selection result,
 * which Resolve never reads.
 */
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectCategoryAxisTitleProcess(PlotDefinitionKey plotDefinitionKey)
  : IProcess<PlotSelectionResult, PlotSelection>
{
  public PlotSelection Resolve(PlotSelectionResult input)
  {
    return PlotSelection.Create(plotDefinitionKey, new CategoryAxisTitleSelection());
  }
}
