/*
 * Immutable record pairing a data dimension key with its display name and position index.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Dimensions;

public sealed record DataDimensionMetaData(DataDimensionKey Key, string Name, int Index);
