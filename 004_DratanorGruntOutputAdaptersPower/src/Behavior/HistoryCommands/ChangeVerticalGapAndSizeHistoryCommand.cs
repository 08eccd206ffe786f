/*
 * Carries the shapes, page objects and key shape for a vertical spread-and-resize step; its
 * handler sets every item to the key shape's height and spaces the items evenly down their joint
 * extent.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class ChangeVerticalGapAndSizeHistoryCommand
    {
        public ChangeVerticalGapAndSizeHistoryCommand(
            ImmutableArray<IObject> shapes, ImmutableArray<IPageObject> pageObjects, IPositionShape keyShape)
        {
            // Two or more items are needed so the handler's divisor, total minus one, cannot be
            // zero.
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
