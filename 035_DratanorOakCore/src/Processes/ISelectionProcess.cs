using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// A process that turns the last selection result into the next page selection; command contexts
/// run it through the selection pipeline.
/// </summary>
public interface ISelectionProcess : IProcess<PageSelectionResult, PageSelection>
{
}
