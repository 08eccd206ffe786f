/*
 * Enumerates the slide objects in a selection and reports their count, overall state, combination
 * mode, deep-selection flag and optional reference object, plus per-object state queries.
 */
using Dratanor.Foundation;
using System.Collections.Generic;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public interface ISlideSelectionModel : IEnumerable<ISlideObject>
    {
        int Count { get; }
        bool DeepSelection { get; }
        SelectionCombinationMode Mode { get; }
        Maybe<ISlideObject> ReferenceObject { get; }
        SelectionState State { get; }

        ObjectSelectionState GetObjectState(ISlideObject obj);

        bool IsSelected(ISlideObject obj);
    }
}
