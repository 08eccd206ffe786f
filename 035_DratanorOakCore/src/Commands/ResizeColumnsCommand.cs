/*
 * Immutable request to give every listed column of one page object the same grid length;
 * ResizeColumnsCommandHandler turns it into a change.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ResizeColumnsCommand(
    PageObjectKey PageObjectKey,
    ImmutableHashSet<StructureDimensionKey> Keys,
    Dratanor.Elements.Primitives.GridLength Size);
