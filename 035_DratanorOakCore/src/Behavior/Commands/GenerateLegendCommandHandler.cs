namespace Dratanor.Oak.Core.Behavior.Commands
{
    using System.Collections.Immutable;
    using Dratanor.Data.DataServices;
    using Dratanor.Foundation;
    using Dratanor.Library.Geometry;
    using Dratanor.Oak.Core.Behavior.HistoryCommands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.DocumentModel.Templating;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Theming;


    public sealed class GenerateLegendCommandHandler : ICommandHandler<GenerateLegendCommand>
    {
        /// <summary>
        /// Places a 100 by 200 legend just right of the source object, vertically centred on it.
        /// Example: bounds Top 50, Height 300, Right 400 give a legend at x 400, y 100.
        /// </summary>
        private Rectangle GenerateBounds(GenerateLegendCommand command)
        {
            int height = 200;
            int width = 100;

            if (command.PageObject.Position is IBoundsDefinition boundsDef)
            {
                double top = boundsDef.Bounds.Top + boundsDef.Bounds.Height / 2d - height / 2f;

                return new Rectangle(boundsDef.Bounds.Right, top, width, height);
            }

            // Objects whose position has no bounds get the legend at the page origin.
            return new Rectangle(0, 0, width, height);
        }

        public void Execute(GenerateLegendCommand command)
        {
            PageKey pageKey = command.UiManager.Window.ActivePageKey!.Value;

            Rectangle bounds = GenerateBounds(command);

            var newDefinition = CustomPositionDefinition.Create(bounds);

            var newLegend = new LegendObject(PageObjectKey.CreateUnique(),
                command.PageObject.Key,
                command.ModifierKey,
                newDefinition,
                ModifierCollection.Empty,
                TagCollection.Create(),
                command.PageObject.LocalizationInfo);

            // No data service and no custom colour schemes go with the legend.
            var command2 = new InsertPageObjectHistoryCommand(
              pageKey,
              newLegend,
              Maybe<IDataService>.Empty,
              default(ImmutableArray<CustomColorScheme>));

            // Inserted on the window's active page, through history so it can be undone.
            command.UiManager.StatefulCommandHandlerContainer
                .Bake(command2)
                .Execute();
        }
    }
}
