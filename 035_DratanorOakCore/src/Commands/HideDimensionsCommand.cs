using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to hide the given rows or columns of a table object.
/// </summary>
/// <param name="TableObjectKey">The key of the table object.</param>
/// <param name="Direction">Whether the dimensions are rows or columns.</param>
/// <param name="Dimensions">The structure keys of the dimensions to hide.</param>
public sealed record HideDimensionsCommand(PageObjectKey TableObjectKey, DimensionDirection Direction, ImmutableHashSet<StructureDimensionKey> Dimensions);
