using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    /// <summary>
    /// The bounds of the selected slide objects, in selection order, with those of the reference
    /// object when the selection has one.
    /// </summary>
    public sealed class BoundsModel
    {
        public BoundsModel(ImmutableArray<IBoundsRepresentation> selection, Maybe<IBoundsRepresentation> referenceObject)
        {
            Selection = selection;
            ReferenceObject = referenceObject;
        }

        public Maybe<IBoundsRepresentation> ReferenceObject { get; }

        public ImmutableArray<IBoundsRepresentation> Selection { get; }
    }
}
