using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// A command handler that handles sorting a part on a column index.
    /// </summary>
    public sealed partial class SortOnColumnCommandHandler : ICommandHandler<SortColumnCommand, ICommandContext>
    {
    }
}
