/*
 * Retargets every data-driven page object in the project from one data service key to another, by
 * running a project visitor through the history context.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class
        SwapAllDataServicesHistoryCommandHandler : IHistoryCommandHandler<SwapAllDataServicesCommand>
    {
        public void Execute(SwapAllDataServicesCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly SwapAllDataServicesCommand _command;

            public Process(SwapAllDataServicesCommand command)
            {
                _command = command;
            }

            [NotNull]
            protected override IPageObject VisitPageObject([NotNull] IPageObject pageObject)
            {
                // Page objects without a data source, and those bound to any other key, come back
                // unchanged. A key that nothing uses therefore leaves the project as it was, and
                // nothing throws.
                if (!(pageObject is IDataDrivenPageObject dataDrivenPageObject))
                {
                    return pageObject;
                }

                if (!dataDrivenPageObject.DataSourceKey.Equals(_command.OldService))
                {
                    return pageObject;
                }

                return dataDrivenPageObject.WithDataSourceKey(_command.NewService);
            }
        }
    }
}
