/*
 * Declares the command asking to insert a Gantt process on one activity of a page object.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Start and End are carried as given; nothing here checks their order.
/// </summary>
public sealed record InsertGanttProcessCommand(PageObjectKey PageObjectKey, StructureDimensionKey ActivityKey, DateTime Start, DateTime End);
