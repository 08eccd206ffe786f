/*
 * Carries the key of a chart page object and the category dimension keys to show on it again.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

public sealed record ChartObjectIncludeCategoriesCommand(PageObjectKey PageObjectKey,
                                                         ImmutableArray<StructureDimensionKey> CategoryKeys);
