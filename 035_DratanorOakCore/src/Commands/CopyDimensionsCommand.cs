/*
 * Carries the inputs for copying dimensions of a page object: the structure dimension keys used as
 * insertion points, an ordering and a direction.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables.Dimensions;
using Ordering = Dratanor.Oak.Core.Tables.Dimensions.Ordering;

namespace Dratanor.Oak.Core.Commands;

public sealed record CopyDimensionsCommand(
    ImmutableArray<StructureDimensionKey> InsertionPoints,
    PageObjectKey PageObjectKey,
    Ordering Ordering,
    DimensionDirection Direction);
