/*
 * Adds a legend beside an existing page object as a custom-positioned LegendObject on the active
 * page. The legend references the source object's key and the command's modifier key, starts with
 * no modifiers and fresh tags, and copies the source's localization info.
 */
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


    public sealed class GenerateLegendCommandHandler : ICommandHandler<GenerateLegendCommand, ICommandContext>
    {
        /// <summary>
        /// The legend is 100 wide and 200 high; with bounds it sits against the right edge, centred
        /// vertically: Top 50 and Height 300 give top 50 + 150 - 100 = 100. Without bounds it goes
        /// to the origin.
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

            return new Rectangle(0, 0, width, height);
        }

        public void Execute(GenerateLegendCommand command, ICommandContext ctx)
        {
            // Assumes a page is active in the window.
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

            // No data service and no resources go with the legend.
            var command2 = new Dratanor.Oak.Core.Commands.InsertPageObjectCommand(
              pageKey,
              newLegend,
              Maybe<IDataService>.Empty);

            // Inserted on the window's active page, in this command's history step so it can be undone.
            ctx.Execute(command2);
        }
    }
}
