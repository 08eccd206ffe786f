/*
 * Cuts a page object by running a copy and then a delete for the same key through the command
 * context.
 */
using System;
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// The key is set once in the constructor and cannot change afterwards.
    /// </summary>
    public sealed class CutPageObjectCommand
    {
        public CutPageObjectCommand(PageObjectKey pageObjectKey)
        {
            PageObjectKey = pageObjectKey;
        }

        public PageObjectKey PageObjectKey { get; }
    }

    [TrackMetric("e6b8f1fe-b41a-4417-b5c4-e25fc27ee0a9")]
    [VisualizeProgress]
    [HasActivePage]
    [HasValidLicense]
    [AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<CutPageObjectCommand, ICommandContext>), false, "CommandHandlers", null)]
    public sealed class CutPageObjectCommandHandler : ICommandHandler<CutPageObjectCommand, ICommandContext>
    {
        public void Execute(CutPageObjectCommand command, ICommandContext ctx)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The copy must run before the delete so the object still exists when it is copied; in
            // reverse order the copy would target a removed key.
            ctx.Execute(new CopyPageObjectCommand(command.PageObjectKey));
            ctx.Execute(new DeletePageObjectCommand(command.PageObjectKey));
        }
    }
}
