/*
 * Reports how many slides are selected in a document window. Quantity reads the window's current
 * selection on every access, and QuantityChanged maps each SelectionChanged event to the slide
 * count of the new selection. A single-slide selection counts 1, a multiple-slide selection counts
 * its Slides length, and anything else counts 0.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class SelectedSlidesQuantifier : IQuantifier
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IObservable<int> _quantityChanged;

        public SelectedSlidesQuantifier(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _quantityChanged = CreateSelectedSlideCountChanged();
        }

        public IObservable<int> QuantityChanged => _quantityChanged;
        public int Quantity => GetSelectedSlideCount(_documentWindow.Selection);

        private IObservable<DataEventArgs<ISelection>> CreateFromSlideInserted()
        {
            return EventObservable.From<IDocumentWindow, DataEventArgs<ISelection>>(_documentWindow.SelectionChanged);
        }

        private IObservable<int> CreateSelectedSlideCountChanged()
        {
            // No deduplication is applied here. A change from two selected slides to two other
            // slides emits 2 again, and switching to a shape selection emits 0.
            return CreateFromSlideInserted().Select(args => GetSelectedSlideCount(args.Value));
        }

        private static int GetSelectedSlideCount(ISelection selection)
        {
            if (selection is ISingleSlideSelection) return 1;
            return selection is IMultipleSlidesSelection multiSelection ? multiSelection.Slides.Length : 0;
        }
    }
}
