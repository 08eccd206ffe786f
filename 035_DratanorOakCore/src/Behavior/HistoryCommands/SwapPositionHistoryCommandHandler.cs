/*
 * Exchanges the positions of two page objects through a project visitor that runs in the history
 * context.
 */
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class SwapPositionHistoryCommandHandler : IHistoryCommandHandler<SwapPositionHistoryCommand>
    {
        public void Execute(SwapPositionHistoryCommand command, IHistoryCommandContext ctx)
        {
            ctx.Run(new Process(command.A, command.B));
        }

        private class Process : ProjectVisitorProcess
        {
            private readonly IPageObject _a;

            private readonly IPageObject _b;

            public Process(IPageObject a, IPageObject b)
            {
                _a = a;
                _b = b;
            }

            [NotNull]
            protected override IPageObject VisitPageObject([NotNull] IPageObject pageObject)
            {
                // The new positions come from the A and B objects held by the command, not from
                // the page objects found while visiting. If A and B share a key, only this first
                // branch matches, and that object takes B's position.
                if (pageObject.Key == _a.Key)
                {
                    return pageObject.WithPosition(_b.Position);
                }

                if (pageObject.Key == _b.Key)
                {
                    return pageObject.WithPosition(_a.Position);
                }

                return pageObject;
            }
        }
    }
}
