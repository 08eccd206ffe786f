/*
 * Binds a page object to the upgrading rules for its concrete type behind the non-generic
 * IPageObjectUpgradeState, so callers holding only an IPageObject can list upgrades and check
 * support. The static Create infers TPageObject from its arguments, so callers need not name the
 * generic type.
 */
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Oak.Core.Upgrades
{
    public static class PageObjectUpgradeState
    {
        public static IPageObjectUpgradeState Create<TPageObject>(TPageObject pageObject, IPageObjectUpgrading<TPageObject> pageObjectUpgrading)
            where TPageObject : IPageObject =>
            new PageObjectUpgradeState<TPageObject>(pageObject, pageObjectUpgrading);
    }

    public class PageObjectUpgradeState<TPageObject>(TPageObject pageObject, IPageObjectUpgrading<TPageObject> pageObjectUpgrading)
        : IPageObjectUpgradeState
        where TPageObject : IPageObject
    {
        private readonly TPageObject _pageObject = pageObject;
        private readonly IPageObjectUpgrading<TPageObject> _pageObjectUpgrading = pageObjectUpgrading;


        public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades() => _pageObjectUpgrading.GetAvailableUpgrades(_pageObject);

        /// <summary>
        /// Throws UnsupportedUpgradeException when the upgrading rules report an enabled flag they
        /// do not support, and otherwise returns normally.
        /// </summary>
        public void VerifySupport()
        {
            if (_pageObjectUpgrading.AnyUnsupportedFlagsEnabled(_pageObject))
                throw new UnsupportedUpgradeException();
        }
    }
}
