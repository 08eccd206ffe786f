/*
 * Describes moving a set of columns within one table page object to a target column key, placed
 * before or after it as Ordering says.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Processes.TabularProcesses;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.Core.Commands;

public sealed record MoveColumnsCommand(
    PageObjectKey PageObjectKey,
    ImmutableHashSet<StructureDimensionKey> FromIndices,
    StructureDimensionKey ToIndex,
    Tables.Dimensions.Ordering Ordering);
