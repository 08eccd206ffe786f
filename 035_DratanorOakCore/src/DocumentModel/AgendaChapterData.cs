using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// Immutable snapshot of the data for <see cref="AgendaChapterObject"/>, including its STATIC chapter level.
/// </summary>
/// <param name="ChapterLevel">The static depth level of this chapter.</param>
/// <param name="Title">Chapter title text</param>
/// <param name="Responsible">Responsible person text</param>
/// <param name="Description">Description text</param>
public sealed record AgendaChapterData(
    ChapterLevel ChapterLevel,
    Text Title,
    Text Responsible,
    Text Description)
{
    /// <summary>Creates a default data payload with empty texts at the given <paramref name="chapterLevel"/>.</summary>
    public static AgendaChapterData CreateEmpty(ChapterLevel chapterLevel) => new(chapterLevel, Text.Empty, Text.Empty, Text.Empty);

    #region Serializer

    /// <summary>
    /// Serializer for <see cref="AgendaChapterData"/>
    /// </summary>
    public sealed class Serializer : CompositeSerializer<AgendaChapterData>
    {
        /// <summary>
        /// Slots 0 to 2 hold the older text format and slots 3 to 6 the current members. Stored
        /// data refers to these numbers, so existing ones must never be renumbered or reused.
        /// </summary>
        protected override void Configure()
        {
            // Instances are built from the registered members rather than through the record
            // constructor.
            SkipConstructor = true;
            // Register all possible migrations explicitly (required by the Dratanor serialization framework)
            RegisterMigration<ITextContentV1>(0);
            // Slot 1 is the older form of Responsible and is migrated into slot 4.
            RegisterMigration<ITextContentV1>(1);
            // Slot 2 is the older form of Description and is migrated into slot 5.
            RegisterMigration<ITextContentV1>(2);

            RegisterMember<Text>(3, nameof(Title));
            RegisterMember<Text>(4, nameof(Responsible));
            RegisterMember<Text>(5, nameof(Description));
            // ChapterLevel was added last. Data saved without it gets its level from Migrate.
            RegisterMember<ChapterLevel>(6, nameof(ChapterLevel));
        }

        /// <summary>
        /// Each older text slot maps to its current slot by an offset of three: 0 to 3, 1 to 4, 2
        /// to 5. If a value cannot be migrated, that text becomes empty.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.MigrateWithFallback<ITextContentV1, Text>(0, 3, TextContentV1Migrator.Migrate, Text.Empty);
            message.MigrateWithFallback<ITextContentV1, Text>(1, 4, TextContentV1Migrator.Migrate, Text.Empty);
            message.MigrateWithFallback<ITextContentV1, Text>(2, 5, TextContentV1Migrator.Migrate, Text.Empty);

            // Default value for level‑0 chapters which will almost never occur without necessity to have backwards compatibility, hence this is default value for very old agenda - hence backwards compatibility is acceptable.
            message.SetMigrationDefaultValue(6, ChapterLevel.MinLevel);
        }
    }
    #endregion
}
