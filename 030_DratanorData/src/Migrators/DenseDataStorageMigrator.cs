using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;

namespace Dratanor.Data.Migrators;

/// <summary>
/// Maps dense table storage saved in the older shape onto the current one.
/// </summary>
public static class DenseDataStorageMigrator
{
#pragma warning disable CS0618 // The migration types are obsolete by design.
    public static DenseDataStorage Migrate(DenseDataStorageV1 input)
        => new(input.Columns.ToImmutableArray(), input.Rows.ToImmutableArray(), input.Cells);
#pragma warning restore CS0618
}
