using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Moves and sizes slide objects, native shapes and page objects alike, to new bounds.
    /// </summary>
    public sealed class SetBoundsCommand
    {
        public SetBoundsCommand(ImmutableArray<IBoundsRepresentation> newBounds)
        {
            NewBounds = newBounds;
        }

        public ImmutableArray<IBoundsRepresentation> NewBounds { get; }
    }

    /// <summary>
    /// One history step covers the change: native shapes are set first, then the page objects get
    /// custom positions at their new bounds.
    /// </summary>
    public sealed class SetBoundsCommandHandler : ICommandHandler<SetBoundsCommand, ICommandContext>
    {
        public void Execute(SetBoundsCommand command, ICommandContext ctx)
        {
            ctx.EnsureHistoryStep();

            foreach (var item in command.NewBounds.OfType<NativeBoundsRepresentation>())
            {
                item.Object.SetPosition((float)item.Bounds.Left, (float)item.Bounds.Top);
                item.Object.SetSize((float)item.Bounds.Width, (float)item.Bounds.Height);
            }

            var positions = command.NewBounds.OfType<PageObjectBoundsRepresentation>()
                .ToImmutableDictionary(x => x.PageObjectKey, x => (IPositionDefinition)CustomPositionDefinition.Create(x.Bounds));
            ctx.Execute(new SetMultiplePositionCommand(positions));
        }
    }
}
