/*
 * Applies new bounds in one history step by splitting the input by type. Native entries go to
 * SetShapeBoundsHistoryCommandHandler. Page object entries become custom position definitions,
 * keyed by page object key, for SetMultiplePositionHistoryCommandHandler. Each half returns early
 * when it has no entries, so a command with one kind of entry reaches only one handler. Native
 * shapes are updated first.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public sealed class SetBoundsHistoryCommandHandler : IHistoryCommandHandler<SetBoundsHistoryCommand>
    {
        private void ExecuteGruntCommand(SetBoundsHistoryCommand command, IHistoryCommandContext ctx)
        {
            // Keys are not merged: ToImmutableDictionary rejects a repeated PageObjectKey unless
            // its value compares equal.
            var positionDictionary = command.NewBounds.OfType<PageObjectBoundsRepresentation>()
                .Select(
                    p => new KeyValuePair<PageObjectKey, IPositionDefinition>(
                        p.PageObjectKey,
                        CustomPositionDefinition.Create(p.Bounds)))
                .ToImmutableDictionary();

            if (positionDictionary.Count == 0)
            {
                return;
            }

            var setPositions = new SetMultiplePositionHistoryCommand(positionDictionary);
            var setPositionsHandler = new SetMultiplePositionHistoryCommandHandler();
            setPositionsHandler.Execute(setPositions, ctx);
        }

        private void ExecuteOutputAdapterCommand(SetBoundsHistoryCommand command, IHistoryCommandContext ctx)
        {
            // Only native entries are passed on; page object entries are handled by
            // ExecuteGruntCommand.
            var newBounds = command.NewBounds.OfType<NativeBoundsRepresentation>().ToImmutableArray();

            if (newBounds.Length == 0)
            {
                return;
            }

            var setBounds = new SetShapeBoundsHistoryCommand(newBounds);
            var setShapeBoundsHandler = new SetShapeBoundsHistoryCommandHandler();
            setShapeBoundsHandler.Execute(setBounds, ctx);
        }

        public void Execute(SetBoundsHistoryCommand command, IHistoryCommandContext ctx)
        {
            // The step is opened even when neither half finds entries.
            ctx.EnsureHistoryStep();
            ExecuteOutputAdapterCommand(command, ctx);
            ExecuteGruntCommand(command, ctx);
        }
    }
}
