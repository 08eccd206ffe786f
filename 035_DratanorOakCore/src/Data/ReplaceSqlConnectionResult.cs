/*
 * Pairs the SQL import definition that was run with the rows it produced.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.SqlDatabase;

namespace Dratanor.Oak.Core.Data;

public sealed record ReplaceSqlConnectionResult(
    ISqlImportDefinition ImportDefinition,
    RawData<ContentCell> NewData
);
