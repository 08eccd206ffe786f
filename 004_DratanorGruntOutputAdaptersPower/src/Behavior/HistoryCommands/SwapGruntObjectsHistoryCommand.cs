/*
 * Swaps the positions of two grunt page objects in one history step by running a project visitor.
 * The visitor rewrites only the two matching page objects. Each one takes the other's top-left
 * corner but keeps its own width and height, and every other page object passes through unchanged.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class SwapGruntObjectsHistoryCommand
    {
        public SwapGruntObjectsHistoryCommand(IPageObject firstPageObject, IPageObject secondPageObject)
        {
            this.FirstPageObject = firstPageObject ?? throw new ArgumentNullException(nameof(firstPageObject));
            this.SecondPageObject = secondPageObject ?? throw new ArgumentNullException(nameof(secondPageObject));
        }

        public IPageObject FirstPageObject { get; }

        public IPageObject SecondPageObject { get; }

    }

    public class SwapGruntObjectsHistoryCommandHandler : IHistoryCommandHandler<SwapGruntObjectsHistoryCommand>
    {
        private class Process : ProjectVisitorProcess
        {
            private readonly IPageObject _a;
            private readonly IPageObject _b;

            public Process(IPageObject a, IPageObject b)
            {
                _a = a;
                _b = b;
            }

            /// <summary>
            /// Throws unless both positions are bounds definitions. For example, moving a 100x50
            /// object onto a destination at (300,40) yields a custom position at (300,40) with size
            /// 100x50.
            /// </summary>
            private static IPageObject Move(IPageObject toMove, IPositionDefinition dest)
            {
                if (!(dest is IBoundsDefinition destBO))
                {
                    throw new InvalidOperationException("Cannot swap a pageobject that has no position");
                }

                if (!(toMove.Position is IBoundsDefinition toMoveBO))
                {
                    throw new InvalidOperationException("Cannot swap a pageobject that has no position");
                }

                var pos = CustomPositionDefinition.Create(new Library.Geometry.Rectangle(destBO.Bounds.Left, destBO.Bounds.Top, toMoveBO.Bounds.Width, toMoveBO.Bounds.Height));

                return toMove.WithPosition(pos);
            }

            /// <summary>
            /// Matching is by key, and the destination comes from the positions captured in _a and
            /// _b rather than from the visited objects. As a result, the first swapped object does
            /// not change the position the second one moves to, whatever order they are visited in.
            /// </summary>
            protected override IPageObject VisitPageObject(IPageObject pageObject)
            {
                if (pageObject.Key == _a.Key)
                {
                    return Move(pageObject, _b.Position);
                }

                if (pageObject.Key == _b.Key)
                {
                    return Move(pageObject, _a.Position);
                }

                return pageObject;
            }
        }

        public void Execute(SwapGruntObjectsHistoryCommand command, IHistoryCommandContext ctx)
        {
            var a = command.FirstPageObject;
            var b = command.SecondPageObject;

            // Both page objects are handled in a single run of the process.
            ctx.Run(new Process(a, b));
        }
    }
}
