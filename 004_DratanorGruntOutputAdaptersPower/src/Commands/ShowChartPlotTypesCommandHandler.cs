using System;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Library.Commands;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// The developer tab's "Static chart": shows the plot types (ShowChartPlotTypesControl) at the
    /// mouse; a choice places a static chart through CreateStaticChartObjectCommand, as the older
    /// CreateStaticChartBlueprint did. That command takes no plot type, so every choice places its
    /// stacked-column chart.
    /// </summary>
    public sealed class ShowChartPlotTypesCommandHandler : ICommandHandler<ShowChartPlotTypesCommand, ICommandContext>
    {
        private readonly IUIHandler _uiHandler;

        public ShowChartPlotTypesCommandHandler(IUIHandler uIHandler)
        {
            _uiHandler = uIHandler ?? throw new ArgumentNullException(nameof(uIHandler));
        }

        public void Execute(ShowChartPlotTypesCommand command, ICommandContext ctx)
        {
            var commands = ctx.Commands;
            _uiHandler.Execute(new UIFloatingOperation(FloatingContextKind.FloatingWindow, FloatingEditorPositionContext.MousePositionInstance, PinnableState.Unpinned,
                () => new ShowChartPlotTypesControl
                {
                    CreateChartObject = new RelayCommand<PlotType>(_ => commands.Bake(new CreateStaticChartObjectCommand()).Execute())
                },
                "ChartPlotTypes"));
        }
    }
}
