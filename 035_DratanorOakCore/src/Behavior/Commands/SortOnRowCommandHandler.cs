using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dratanor.Chromatics;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Encoding;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Managers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.WebApi;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.Utilities;
using Dratanor.Oak.Core.Extensions;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.ResourceTransformer;
using Dratanor.Oak.Core.Processes.DataPartProcesses;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// A command handler that handles sorting a part on a row index.
    /// </summary>
    public sealed partial class SortOnRowCommandHandler : ICommandHandler<SortRowCommand, ICommandContext>
    {
    }
}
