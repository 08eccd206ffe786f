/*
 * Wraps a PowerPoint COM master and exposes its custom layouts, theme and guides as library
 * wrappers, each obtained through a LazyDisposableComObject holder given a COM getter and one of
 * the Wrap methods. The presentation and design passed in are forwarded only to the custom layout
 * collection. Dispose disposes the three holders and then releases the COM master.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using Dratanor.PowerPoint.Internals;

namespace Dratanor.PowerPoint
{
    internal partial class Master : IMaster, IDisposable
    {
        private readonly Microsoft.Office.Interop.PowerPoint.Master _com_master;
        private readonly IComRelease _comRelease;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.CustomLayouts, CustomLayoutCollection> _customLayoutCollection;
        private readonly Design _design;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Guides, GuideCollection> _guideCollection;
        private readonly InterlockedBoolean _isDisposed;
        private readonly IPresentationInternal _presentation;
        private readonly LazyDisposableComObject<Microsoft.Office.Core.OfficeTheme, Dratanor.Office.Theme> _theme;

        public Master(IPresentationInternal presentation, Design design, Microsoft.Office.Interop.PowerPoint.Master com_master, IComRelease comRelease,
            IDispatcherGuard dispatcherGuard)
        {
            // The fields that WrapCustomLayouts, WrapGuides and WrapTheme read are all assigned
            // here, before the holders that call those methods are built.
            _isDisposed    = new InterlockedBoolean(false);
            _presentation  = presentation;
            _design        = design;
            _com_master    = com_master;
            _comRelease    = comRelease;
            _dispatcherGuard = dispatcherGuard;

            // Only the getter and the wrap method are stored; no COM property is read during
            // construction.
            _customLayoutCollection = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.CustomLayouts, CustomLayoutCollection>(() => _com_master.CustomLayouts,
                WrapCustomLayouts, _dispatcherGuard);
            _theme = new LazyDisposableComObject<Microsoft.Office.Core.OfficeTheme, Dratanor.Office.Theme>(() => _com_master.Theme, WrapTheme, dispatcherGuard);
            _guideCollection = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Guides, GuideCollection>(() => _com_master.Guides, WrapGuides,
                dispatcherGuard);
        }

        // IMaster

        ICustomLayoutCollection IMaster.CustomLayouts => _customLayoutCollection.GetValue();
        
        Dratanor.Office.ITheme IMaster.Theme => _theme.GetValue();

        /// <summary>
        /// Reads through the same _customLayoutCollection holder as the explicit
        /// IMaster.CustomLayouts above, but returns the concrete CustomLayoutCollection type.
        /// </summary>
        public CustomLayoutCollection CustomLayouts => _customLayoutCollection.GetValue();

        public IGuideCollection Guides => _guideCollection.GetValue();

        private CustomLayoutCollection WrapCustomLayouts(Microsoft.Office.Interop.PowerPoint.CustomLayouts com_customLayouts)
        {
            // Unlike guides and theme, layouts also receive the presentation and design this
            // master was built with.
            return new CustomLayoutCollection(com_customLayouts, _presentation, _design, _comRelease, _dispatcherGuard);
        }

        private GuideCollection WrapGuides(Microsoft.Office.Interop.PowerPoint.Guides com_guides)
        {
            return new GuideCollection(com_guides, _comRelease, _dispatcherGuard);
        }

        private Dratanor.Office.Theme WrapTheme(Microsoft.Office.Core.OfficeTheme com_officeTheme)
        {
            return new Dratanor.Office.Theme(com_officeTheme, _comRelease, _dispatcherGuard);
        }

        #region IDisposable

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();

            // Later steps run only when CompareExchangeTo returns false; the child holders are
            // disposed before the master itself is released.
            if(_isDisposed.CompareExchangeTo(true))
                return;

            _guideCollection.Dispose();
            _customLayoutCollection.Dispose();
            _theme.Dispose();
            _comRelease.IfComObjectThenRelease(_com_master);
        }

        #endregion
    }
}
