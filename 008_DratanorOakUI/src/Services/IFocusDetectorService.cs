/*
 * Exposes focus changes as an observable stream of FocusChangeEvent values.
 */
using System;

namespace Dratanor.Oak.UI.Services
{
    public interface IFocusDetectorService
    {
        IObservable<FocusChangeEvent> FocusChangedEvents { get; }
    }
}
