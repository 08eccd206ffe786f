using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.MigrationTypes;
using Dratanor.Data.Migrators;
using Dratanor.Library.Serializable.Migrators;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Content data for a Gantt process. A process is a bar on the Gantt timeline
/// with a start date, end date, and optional label.
/// </summary>
public sealed record GanttProcess(GanttProcessKey Key, DateTime StartDate, DateTime EndDate, Text Label)
{
    /// <summary>
    /// Index 3 holds the older label format and index 4 the current one. Both indices must stay
    /// reserved for stored data.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttProcess>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<GanttProcessKey>(0, nameof(Key));
            RegisterMember<DateTime>(1, nameof(StartDate));
            RegisterMember<DateTime>(2, nameof(EndDate));
            RegisterMigration<ITextContentV1>(3);
            RegisterMember<Text>(4, nameof(Label));
        }

        /// <summary>
        /// The default is set before migrating, so data written before the label existed gets an
        /// empty label. When conversion fails, the label also falls back to empty.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(3, Text.Empty);
            message.MigrateWithFallback<ITextContentV1, Text>(3, 4, TextContentV1Migrator.Migrate, Text.Empty);
        }
    }
}
