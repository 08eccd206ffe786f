/*
 * Carries the shapes, page objects and key shape for a horizontal spread-and-resize step; its
 * handler sets every item to the key shape's width and spaces the items evenly across their joint
 * extent.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class ChangeHorizontalGapAndSizeHistoryCommand
    {
        public ChangeHorizontalGapAndSizeHistoryCommand(
            ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> pageObjects, IPositionShape keyShape)
        {
            // At least two items are required so the handler's gap divisor, total minus one, is
            // never zero.
            if (shapes.Length + pageObjects.Length < 2)
            {
                throw new InvalidOperationException();
            }

            Shapes = shapes;
            PageObjects = pageObjects;

            KeyShape = keyShape ?? throw new ArgumentNullException(nameof(keyShape));
        }

        public IPositionShape KeyShape { get; }

        public ImmutableArray<IPageObject> PageObjects { get; }

        public ImmutableArray<IObject> Shapes { get; }
    }
}
