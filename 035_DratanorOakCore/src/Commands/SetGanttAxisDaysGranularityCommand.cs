using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle whether a Gantt page object's date axis shows the days level.
/// </summary>
public sealed record SetGanttAxisDaysGranularityCommand(bool Show, PageObjectKey PageObjectKey);
