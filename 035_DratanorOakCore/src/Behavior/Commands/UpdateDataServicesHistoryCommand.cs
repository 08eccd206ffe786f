using System.Collections.Immutable;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Replaces the project's data services with these newer ones of the same keys.
    /// </summary>
    public sealed record UpdateDataServicesHistoryCommand(ImmutableArray<IDataService> DataServices);
}
