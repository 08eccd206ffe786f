using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Starts a Gantt chart (the ribbon's Gantt button): a new one is inserted where visual
    /// insertion puts it, as a chart is, and runs as the window's command container enables it.
    /// </summary>
    public sealed class StartCreateGanttObjectCommandHandler : ICommandHandler<StartCreateGanttObjectCommand, ICommandContext>
    {
        private readonly IConfiguration _configuration;
        private readonly IDocumentWindow _documentWindow;
        private readonly IUIHandler _uiHandler;

        public StartCreateGanttObjectCommandHandler(IUIHandler uiHandler, IConfiguration configuration, IDocumentWindow documentWindow)
        {
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(StartCreateGanttObjectCommand command, ICommandContext ctx)
        {
            var commands = ctx.Commands;
            VisualInsertion.Place(_uiHandler, _configuration, _documentWindow,
                position => commands.Bake(new InsertGanttObjectCommand(position)).TryExecute());
        }
    }
}
