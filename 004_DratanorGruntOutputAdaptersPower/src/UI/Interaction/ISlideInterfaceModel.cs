/*
 * Enumerates slide objects and can be disposed. Observable streams signal changes and resets.
 * Other members expose the selection, bounds and guidelines, report and disable smart selection,
 * and set a reference object or step forward and back through reference objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction
{
    public interface ISlideInterfaceModel : IEnumerable<ISlideObject>, IDisposable
    {
        IObservable<bool> Changed { get; }
        IObservable<bool> Resetted { get; }
        ISlideSelectionModel Selections { get; }
        
        void DisableSmartSelectionForCurrentSelection();
        BoundsModel GetBoundsModel();
        ImmutableArray<IGuideline> Guidelines();
        bool IsSmartSelectionActive();
        void MoveToNextReferenceObject();
        void MoveToPreviousReferenceObject();
        void SetReferenceObject(ISlideObject source);
    }
}
