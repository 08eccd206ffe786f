using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Carries a replacement plot definition and the key of the page object that holds it; the
    /// handler swaps it in for the plot definition with the same key in that page object.
    /// </summary>
    public sealed class ChangePlotDefinitionCommand
    {
        public ChangePlotDefinitionCommand(PageObjectKey pageObjectKey, IPlotDefinition plotDefinition)
        {
            PageObjectKey = pageObjectKey;
            PlotDefinition = plotDefinition ?? throw new ArgumentNullException(nameof(plotDefinition));
        }

        public PageObjectKey PageObjectKey { get; }

        public IPlotDefinition PlotDefinition { get; }
    }

    [VisualizeProgress]
    public sealed class ChangePlotDefinitionCommandHandler
        : ICommandHandler<ChangePlotDefinitionCommand, ICommandContext>
    {
        public void Execute(ChangePlotDefinitionCommand command, ICommandContext ctx)
        {
            ctx.Run(new Process(command.PageObjectKey, command.PlotDefinition));
        }

        private sealed class Process
            : ProjectVisitorProcess
        {
            private readonly IPlotDefinition _plotDefinition;
            private readonly PageObjectKey _pageObjectKey;

            public Process(PageObjectKey pageObjectKey, IPlotDefinition plotDefinition)
            {
                _pageObjectKey = pageObjectKey;
                _plotDefinition = plotDefinition;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                // Other page objects are returned untouched.
                if (pageObject.Key != _pageObjectKey)
                    return pageObject;

                return base.VisitPageObject(pageObject);
            }

            protected override IPlotDefinition VisitPlotDefinition(IPlotDefinition plotDefinition)
            {
                return plotDefinition.Key == _plotDefinition.Key ? _plotDefinition : plotDefinition;
            }
        }
    }
}
