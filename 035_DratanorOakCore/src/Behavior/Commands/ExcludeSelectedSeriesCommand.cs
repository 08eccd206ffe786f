/*
 * Declares ExcludeSelectedSeriesCommand as a sealed type with no members, so an instance carries
 * no data beyond its type.
 */
using Dratanor.Analytics;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Selections;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    public sealed class ExcludeSelectedSeriesCommand
    {
    }
}
