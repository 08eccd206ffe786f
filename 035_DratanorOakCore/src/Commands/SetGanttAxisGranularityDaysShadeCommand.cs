using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to toggle the display of days shade on a Gantt page object's date axis.
/// </summary>
public sealed record SetGanttAxisGranularityDaysShadeCommand(bool ShowShade, PageObjectKey PageObjectKey);
