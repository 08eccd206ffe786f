using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Upgrades
{
    /// <summary>
    /// Turns the stream of computed results for one page object into a stream of the upgrades it
    /// can still take.
    /// </summary>
    public sealed class PageObjectUpgradeInspector : IPageObjectUpgradeInspector
    {
        private readonly IResultInspector _resultInspector;
        private readonly IPageObjectUpgrader _upgrader;

        public PageObjectUpgradeInspector(IPageObjectUpgrader upgrader, IResultInspector resultInspector)
        {
            _upgrader = upgrader;
            _resultInspector = resultInspector;
        }

        public IObservable<FunctionalList<IPageObjectUpgrade>> ObservePageObjectUpgrades(PageObjectKey pageObjectKey)
        {
            // Null results are dropped rather than mapped to an empty list. DistinctUntilChanged
            // compares each new list only with the one before it, so only consecutive repeats
            // are suppressed.
            return _resultInspector.ObservePageObjectResult(pageObjectKey)
                .ExceptNulls()
                .Select(x => x.PageObject)
                .Select(_upgrader.GetAvailableUpgrades)
                .Select(x => x.ToFunctionalList())
                .DistinctUntilChanged();
        }
    }
}
