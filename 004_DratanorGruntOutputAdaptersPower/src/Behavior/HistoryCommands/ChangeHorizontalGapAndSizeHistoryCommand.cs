/*
 * Carries the shapes, page objects and key shape for a horizontal gap-and-size change, checking
 * the counts and the key shape on construction.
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
        public ChangeHorizontalGapAndSizeHistoryCommand(ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> shapes, ImmutableArray<IPageObject> pageObjects, IPositionShape keyShape)
        {
            // The two lists are counted together: one shape plus one page object passes, while a
            // single object of either kind alone throws ArgumentException.
            if ((shapes.Length + pageObjects.Length) < 2)
            {
                throw new ArgumentException();
            }

            Shapes = shapes;
            PageObjects = pageObjects;
            KeyShape = keyShape ?? throw new ArgumentNullException(nameof(keyShape));
        }

        public IPositionShape KeyShape { get; }

        public ImmutableArray<IPageObject> PageObjects { get; }

        public ImmutableArray<Dratanor.PowerPoint.Augmentation.IObject> Shapes { get; }
    }
}
