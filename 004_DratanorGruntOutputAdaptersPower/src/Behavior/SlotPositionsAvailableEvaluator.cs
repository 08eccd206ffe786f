/*
 * Decides whether a slot-based command may run. The answer is true only when there is an active
 * slide and SlotPositioning finds at least one slot on it for the current interface model and
 * result inspector. The bool method and the observable share this check; the observable runs it
 * again for each subscriber.
 */
using System;
using System.Linq;

using Dratanor.Events;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Processes;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Positioning;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class SlotPositionsAvailableEvaluator : ICommandEvaluator, ISlotPositionsAvailableEvaluator
    {
        public SlotPositionsAvailableEvaluator(ISlideInterfaceModel slideInterfaceModel, IResultInspector resultInspector, IDocumentWindow documentWindow)
        {
            _slideInterfaceModel = slideInterfaceModel ?? throw new ArgumentNullException(nameof(slideInterfaceModel));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
        }


        public IEvent<ICommandEvaluator, EventArgs> CanExecuteChanged => _canExecuteChanged.Get();

        /// <summary>
        /// As a stream: the answer at the time of subscribing (nothing here tells of a change).
        /// </summary>
        IObservable<bool> Oak.Core.Evaluators.ICommandEvaluator.CanExecute => System.Reactive.Linq.Observable.Defer(() => System.Reactive.Linq.Observable.Return(CanExecute()));

        public bool CanExecute()
        {
            ISlide? slide = _documentWindow.ActiveSlide;

            // Without an active slide there are no slots to look for, so the command is disabled.
            if (slide is null)
                return false;

            // Any only checks whether the slot sequence has at least one element.
            return SlotPositioning.GetSlots(_slideInterfaceModel, _resultInspector, slide).Any();
        }


        readonly ISlideInterfaceModel _slideInterfaceModel;
        readonly IResultInspector? _resultInspector;
        readonly IDocumentWindow _documentWindow;
        EventSource<ICommandEvaluator, EventArgs> _canExecuteChanged;
    }
}
