using System;

namespace Dratanor.Oak.Core.Evaluators;

public interface IPageObjectSelectionQuantifier
{
    /// <summary>
    /// The number of selected page objects, now and on each change.
    /// </summary>
    IObservable<int> SelectionCount { get; }
}
