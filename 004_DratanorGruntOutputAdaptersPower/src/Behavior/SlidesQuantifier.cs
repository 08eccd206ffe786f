/*
 * Reports the number of slides in the window's presentation. Quantity reads Slides.Count on each
 * access. QuantityChanged merges the slide collection's Inserted and Removed events and reads the
 * count again for each one.
 */
using System;
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class SlidesQuantifier : IQuantifier
    {
        private readonly IDocumentWindow _documentWindow;
        private readonly IObservable<int> _quantityChanged;

        public SlidesQuantifier(IDocumentWindow documentWindow)
        {
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
            _quantityChanged = CreateSlideCountChanged();
        }

        public IObservable<int> QuantityChanged => _quantityChanged;
        public int Quantity => GetSlideCount();

        private IObservable<DataEventArgs<ImmutableArray<ISlide>>> CreateFromSlideInserted()
        {
            // Presentation.Slides is evaluated here, when the constructor builds the observable,
            // so the events come from the slide collection that was current at construction.
            // GetSlideCount, by contrast, looks up Presentation again on every call.
            return EventObservable.From<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>>(
                _documentWindow.Presentation.Slides.Inserted);
        }

        private IObservable<DataEventArgs<ImmutableArray<ISlide>>> CreateFromSlideRemoved()
        {
            return EventObservable.From<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>>(
                _documentWindow.Presentation.Slides.Removed);
        }

        private IObservable<int> CreateSlideCountChanged()
        {
            return CreateFromSlideInserted()
                .Merge(CreateFromSlideRemoved())
                .Select(_ => GetSlideCount());
        }

        private int GetSlideCount()
        {
            return _documentWindow.Presentation.Slides.Count;
        }
    }
}
