/*
 * Carries a Gantt page object key and a new lower date-axis bound; no handler is declared beside
 * it.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetGanttDateAxisMinCommand(PageObjectKey PageObjectKey, DateTime MinValue);
