using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.Commands;

/// <summary>
/// Shows or hides the weekend days on the date axis of a Gantt object.
/// </summary>
public sealed record SetGanttAxisWeekendShowDaysCommand(PageObjectKey PageObjectKey, bool ShowWeekendDays);
