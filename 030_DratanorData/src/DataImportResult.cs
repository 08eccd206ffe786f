/*
 * Pairs imported raw content-cell data with the structure properties that describe it.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data;

public record DataImportResult(RawData<ContentCell> Data, StructureProperties StructureProperties);
