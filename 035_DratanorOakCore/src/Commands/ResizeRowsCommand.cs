/*
 * Immutable request to give every listed row of one table page object the same grid length,
 * handled by ResizeRowsCommandHandler.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ResizeRowsCommand(
    PageObjectKey PageObjectKey,
    ImmutableHashSet<StructureDimensionKey> Keys,
    Dratanor.Elements.Primitives.GridLength Size);
