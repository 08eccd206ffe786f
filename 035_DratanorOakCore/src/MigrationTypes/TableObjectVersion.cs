using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// Contains the different versions that the TableObject type has had.
/// We use a record because it creates very explicit function output when used to look at differences.
/// The old implementation that uses <see cref="Version"/> did not provide this.
/// </summary>
/// <param name="PrioritizeTextAlignmentOverMargin">Version 26.0.105.0 and later</param>
/// <param name="RenderSvg">Version 26.0.129.0 and later</param>
public sealed record TableObjectVersion(
    bool PrioritizeTextAlignmentOverMargin,
    bool RenderSvg,
    bool ShorterBulletSpacing,
    bool AddParagraphSpacing
    )
{
    public sealed class Serializer : CompositeSerializer<TableObjectVersion>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Index and name pairs must stay fixed so stored flags keep their meaning.
            RegisterMember<bool>(0, nameof(TableObjectVersion.PrioritizeTextAlignmentOverMargin));
            RegisterMember<bool>(1, nameof(TableObjectVersion.RenderSvg));
            RegisterMember<bool>(2, nameof(TableObjectVersion.ShorterBulletSpacing));
            RegisterMember<bool>(3, nameof(TableObjectVersion.AddParagraphSpacing));

            // Index 4 is kept reserved so older data holding it still reads and the slot is not
            // reused.
            RegisterObsolete(4);
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data written before these flags existed gets false, keeping the older spacing
            // behaviour for old tables.
            message.SetMigrationDefaultValue(2, false);
            message.SetMigrationDefaultValue(3, false);
        }
    }
}
