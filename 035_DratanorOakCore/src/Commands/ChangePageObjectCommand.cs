/*
 * Replaces the page object that shares a key with the given one. The handler runs a project
 * visitor whose VisitPageObject returns the command's object for the matching key and returns
 * every other visited page object unchanged.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using System;

namespace Dratanor.Oak.Core.Commands
{
    public class ChangePageObjectCommand
    {
        public ChangePageObjectCommand(IPageObject pageObject)
        {
            // A null page object is rejected here, before the process is built.
            PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
        }

        public IPageObject PageObject { get; }
    }

    [Analytics.TrackMetric("52bee662-41cb-4781-8ea6-169af74eb551")]
    [VisualizeProgress]
    public class ChangePageObjectCommandHandler
        : ICommandHandler<ChangePageObjectCommand, ICommandContext>
    {
        public void Execute(ChangePageObjectCommand command, ICommandContext ctx)
        {
            ctx.Run(new Process(command.PageObject));
        }

        private class Process
            : ProjectVisitorProcess
        {
            private readonly IPageObject _pageObject;

            public Process(IPageObject pageObject)
            {
                _pageObject = pageObject;
            }

            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                // Matching uses only Key, so the replacement may differ from the visited object in
                // every other property.
                if (pageObject.Key != _pageObject.Key)
                    return pageObject;

                return _pageObject;
            }
        }
    }
}
