/*
 * Answers whether a keyed page object is upgradable, once or as an observable stream, and brings a
 * page object up to date.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules.PageObjectMigrationModule;
using System;

namespace Dratanor.Oak.Core.Services
{
    public interface IPageObjectMigrationInspector
    {
        CurrentPageObjectVersion CurrentPageObjectVersion { get; }

        IObservable<bool> ObserveIsUpgradable(PageObjectKey pageObjectKey);

        bool IsUpgradable(PageObjectKey pageObjectKey);

        IPageObject MakeUpToDate(IPageObject pageObject);
    }
}
