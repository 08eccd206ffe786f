/*
 * Handles a reset-category-axis command by running one composed process through the command
 * context. A ResetCategoryAxisProcess is passed into ChangePlotDefinitionProcess.Create, which
 * targets the plot definition that the command's key names, typed as
 * IPlotDefinitionWithCategoryAxis.
 */
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.History;
using Dratanor.Oak.Core.Processes;
using Dratanor.WebApi;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Resets a category axis.
    /// </summary>
    [VisualizeProgress]
    [TrackMetric( "fc8a0a1a-3d77-48a1-b5c8-f55bb6b7e42f" )]
    public sealed class ResetCategoryAxisCommandHandler
        : ICommandHandler<ResetCategoryAxisCommand, ICommandContext>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        public void Execute( ResetCategoryAxisCommand command , ICommandContext ctx )
        {
            // Pipe wraps the reset process so that it acts on the plot definition chosen by
            // command.PlotDefinitionKey, and the whole chain goes to ctx.Run as a single process.
            ctx.Run( new ResetCategoryAxisProcess( )
                .Pipe( x => ChangePlotDefinitionProcess.Create<IPlotDefinitionWithCategoryAxis>( command.PlotDefinitionKey , x ) )
            );
        }
    }
}
