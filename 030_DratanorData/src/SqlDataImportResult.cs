/*
 * Wraps one RawData of ContentCell values as a record's only property.
 */
namespace Dratanor.Data;

using Dratanor.Data.Infrastructure;

public record SqlDataImportResult(RawData<ContentCell> Data);
