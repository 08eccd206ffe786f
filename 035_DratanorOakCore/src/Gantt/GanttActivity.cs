using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Content data for a Gantt activity. An activity is a row belonging to a swimlane
/// containing a description, optional comment and responsible party, and zero or more processes.
/// </summary>
public sealed record GanttActivity(
    StructureDimensionKey StructureKey,
    Text Description,
    Text Comment,
    Text Responsible,
    FunctionalList<GanttProcess> Processes,
    FunctionalList<GanttBar> Bars,
    int IndentationLevel)
{
    /// <summary>
    /// Indices 2 to 4 are older text fields, now superseded by 6 to 8. They stay registered so
    /// older data can still be read, and are never reused.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttActivity>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<StructureDimensionKey>(0, nameof(StructureKey));
            RegisterMember<FunctionalList<GanttProcess>>(1, nameof(Processes));
            RegisterMigration<ITextContentV1>(2);
            RegisterMigration<ITextContentV1>(3);
            RegisterMigration<ITextContentV1>(4);
            RegisterMember<int>(5, nameof(IndentationLevel));
            RegisterMember<Text>(6, nameof(Description));
            RegisterMember<Text>(7, nameof(Comment));
            RegisterMember<Text>(8, nameof(Responsible));
            RegisterMember<FunctionalList<GanttBar>>(9, nameof(Bars));
        }

        /// <summary>
        /// Default values are set first, so that older data lacking indices 3 to 5 or 9 still gives
        /// the migrations a value. Each old text field is converted into its replacement, and
        /// Text.Empty is used when conversion fails.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(3, Text.Empty);
            message.SetMigrationDefaultValue(4, Text.Empty);
            message.SetMigrationDefaultValue(5, 0);
            message.MigrateWithFallback<ITextContentV1, Text>(2, 6, TextContentV1Migrator.Migrate, Text.Empty);
            message.MigrateWithFallback<ITextContentV1, Text>(3, 7, TextContentV1Migrator.Migrate, Text.Empty);
            message.MigrateWithFallback<ITextContentV1, Text>(4, 8, TextContentV1Migrator.Migrate, Text.Empty);
            message.SetMigrationDefaultValue(9, FunctionalList<GanttBar>.Empty);
        }
    }

    /// <summary>
    /// Text fields are compared with IsDataEqual rather than record equality, so only their content
    /// is compared.
    /// </summary>
    public bool Equals(GanttActivity? other)
    {
        if (other == null) return false;

        return other.StructureKey.Equals(StructureKey) &&
               other.Description.IsDataEqual(Description, ContentConfig.All) &&
               other.Comment.IsDataEqual(Comment, ContentConfig.All) &&
               other.Responsible.IsDataEqual(Responsible, ContentConfig.All) &&
               other.Processes.Equals(Processes) &&
               other.Bars.Equals(Bars) &&
               other.IndentationLevel.Equals(IndentationLevel);
    }

    /// <summary>
    /// Bars and text fields are left out of the hash. Equal activities still hash the same, but activities that
    /// differ only in bars or text will collide.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(StructureKey, Processes, IndentationLevel);
    }
}
