using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DataServiceManagement;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// A command that resets a chart object to its initial structure.
/// </summary>
public sealed class ResetChartObjectStructureCommand
{
    /// <summary>
    /// The key is stored as given, with no null check.
    /// </summary>
    public ResetChartObjectStructureCommand(PageObjectKey pageObjectKey)
    {
        PageObjectKey = pageObjectKey;
    }

    /// <summary>
    /// Gets the key for the chart object to reset.
    /// </summary>
    public PageObjectKey PageObjectKey { get; }
}
