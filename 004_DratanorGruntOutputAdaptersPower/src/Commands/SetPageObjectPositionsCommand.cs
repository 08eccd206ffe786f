using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    /// <summary>
    /// Moves page objects of a slide to custom positions in one step, each with the placeholder
    /// it lands on, if any (a slide drop point sends it, with the object it displaces).
    /// </summary>
    public sealed class SetPageObjectPositionsCommand
    {
        public SetPageObjectPositionsCommand(ISlide slide, ImmutableArray<(PageObjectKey PageObjectKey, CustomPositionDefinition Bounds, Maybe<IPlaceholder> Placeholder)> pageObjectPositions)
        {
            Slide = slide;
            PageObjectPositions = pageObjectPositions;
        }

        public ImmutableArray<(PageObjectKey PageObjectKey, CustomPositionDefinition Bounds, Maybe<IPlaceholder> Placeholder)> PageObjectPositions { get; }

        public ISlide Slide { get; }
    }
}
