using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Commands;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Offsets the end of elements of a Gantt image.
    /// </summary>
    public sealed record OffsetEndOfGanttElementsCommand(PageObjectKey PageObjectKey, ImmutableArray<(GanttProcessKey Process, DateTime Date)> Processes);
}
