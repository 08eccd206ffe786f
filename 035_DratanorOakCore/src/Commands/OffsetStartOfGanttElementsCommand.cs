using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Commands;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Offsets the start of elements of a Gantt image.
    /// </summary>
    public sealed record OffsetStartOfGanttElementsCommand(PageObjectKey PageObjectKey, ImmutableArray<(GanttProcessKey Process, DateTime Date)> Processes);
}
