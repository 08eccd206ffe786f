using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Contains the different versions that the TableStructure type has had.
/// We use a record because it creates very explicit function output when used to look at differences.
/// The old implementation that uses <see cref="Version"/> did not provide this.
/// </summary>
/// <param name="SortFixedHeadersFooters">Version 26.0.308.0 and later</param>
/// <param name="VisibilityFromData">Version 26.0.346.0 and later</param>
public sealed record TableStructureVersion(
    bool SortFixedHeadersFooters,
    bool VisibilityFromData
    )
{
    public sealed class Serializer : CompositeSerializer<TableStructureVersion>
    {
        protected override void Configure()
        {
            // Constructor is skipped; each flag comes from its index, with Migrate supplying
            // missing ones.
            SkipConstructor = true;

            RegisterMember<bool>(0, nameof(TableStructureVersion.SortFixedHeadersFooters));
            RegisterMember<bool>(1, nameof(TableStructureVersion.VisibilityFromData));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data saved before VisibilityFromData existed reads it as false, while
            // SortFixedHeadersFooters keeps its stored value.
            message.SetMigrationDefaultValue(1, false);
        }
    }
}
