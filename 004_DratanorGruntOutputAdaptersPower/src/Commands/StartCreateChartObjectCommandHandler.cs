using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.IO;
using Dratanor.Oak.Core.Positioning;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Starts a chart (the ribbon's chart button, paste special's "Paste Chart with Excel data
    /// source"): the plot type list opens at the mouse, and the type chosen there is inserted where
    /// visual insertion puts it, over the Excel data on the clipboard when there is some, else over
    /// the type's example data. Each insertion runs as the window's command container enables it.
    /// </summary>
    public sealed class StartCreateChartObjectCommandHandler : ICommandHandler<StartCreateChartObjectCommand, ICommandContext>
    {
        private readonly IClipboardService _clipboardService;
        private readonly IConfiguration _configuration;
        private readonly IDocumentWindow _documentWindow;
        private readonly IUIHandler _uiHandler;

        public StartCreateChartObjectCommandHandler(IUIHandler uiHandler, IClipboardService clipboardService, IConfiguration configuration, IDocumentWindow documentWindow)
        {
            _uiHandler = uiHandler ?? throw new ArgumentNullException(nameof(uiHandler));
            _clipboardService = clipboardService ?? throw new ArgumentNullException(nameof(clipboardService));
            _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }

        public void Execute(StartCreateChartObjectCommand command, ICommandContext ctx)
        {
            // The choice comes after this command has run, so it goes through the container.
            var commands = ctx.Commands;
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.MouseContext, FloatingEditorPositionContext.MousePositionInstance,
                PinnableState.NotPinnable,
                new UIOperationContentCreator(() => new ShowChartPlotTypesControl { CreateChartObject = new RelayCommand<PlotType>(plotType => Insert(commands, plotType)) },
                    "ChartPlotTypes")));
        }

        private void Insert(IStatefulCommandHandlerContainer commands, PlotType plotType) =>
            VisualInsertion.Place(_uiHandler, _configuration, _documentWindow, position =>
            {
                if (_clipboardService.HasExcelData())
                    commands.Bake(new CreateChartFromExcelClipboardDataCommand(plotType, position)).TryExecute();
                else
                    commands.Bake(new InsertChartObjectCommand(plotType, position)).TryExecute();
            });
    }
}
