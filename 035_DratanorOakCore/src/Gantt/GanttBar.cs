using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Content data for a Gantt bar. A bar is a span on the Gantt timeline
/// with a start date, end date, and label.
/// </summary>
public sealed record GanttBar(GanttBarKey Key, DateTime StartDate, DateTime EndDate, Text Label)
{
    /// <summary>
    /// Members are stored by index, so a new field needs a new index and a migration default, as
    /// GanttProcess does.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<GanttBar>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<GanttBarKey>(0, nameof(Key));
            RegisterMember<DateTime>(1, nameof(StartDate));
            RegisterMember<DateTime>(2, nameof(EndDate));
            RegisterMember<Text>(3, nameof(Label));
        }
    }
}
