/*
 * Places a page object by turning a direct-place request into an insert command, which runs
 * through the same command context. The target page is chosen first, then the insert runs, then an
 * optional caller callback receives the placed object.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Data.DataServices;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    [VisualizeProgress]
    [TrackMetric("422a7cf0-d038-4593-a7dc-4c540813551e")]
    public class DirectPlacePageObjectCommandHandler : ICommandHandler<DirectPlacePageObjectCommand, ICommandContext>
    {
        private readonly IWindow _window;

        public DirectPlacePageObjectCommandHandler(IWindow window)
        {
            _window = window ?? throw new ArgumentNullException(nameof(window));
        }

        public void Execute(DirectPlacePageObjectCommand command,
            ICommandContext ctx)
        {
            IPageObject pageObject = command.PageObject;
            Maybe<IDataService> dataService = command.DataService;

            // An explicit page key in the command wins. Otherwise the window's active page is
            // used, and that may also be empty.
            PageKey? pageKey = command.PageKey.HasValue
                ? command.PageKey.Value
                : _window.ActivePageKey;

            // With no explicit key and no active page, nothing is inserted and the AfterPlacement
            // callback is not run.
            if (!pageKey.HasValue)
            {
                return;
            }

            var insertCommand =
                new InsertPageObjectCommand(pageKey.Value, pageObject, dataService,
                    command.Resources);

            ctx.Execute(insertCommand);

            // The callback runs only after the insert command has executed. It receives the same
            // page object instance the command carried.
            if (command.AfterPlacement.HasValue)
            {
                command.AfterPlacement.Value(pageObject);
            }
        }
    }
}
