/*
 * Carries the key of a chart page object and the category dimension keys to hide from it.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ChartObjectExcludeCategoriesCommand(PageObjectKey PageObjectKey,
                                                 ImmutableArray<StructureDimensionKey> CategoryKeys);
