/*
 * Wraps one PowerPoint interop presentation object and exposes its properties and child
 * collections through the library's interfaces. The constructor builds one LazyDisposableComObject
 * per child collection. Each one pairs a delegate that reads the child from the COM presentation
 * with a factory that wraps it using the shared IComRelease and IDispatcherGuard, and the
 * properties read them through GetValue. Scalar properties forward to the COM object and rethrow
 * failures through ExceptionWrapper. Slide-range wrappers from GetWrapped are kept in a set until
 * NotifyDisposed removes them. Dispose first disposes whatever ranges are left, then the child
 * holders, and releases the COM presentation last.
 */
using System.Diagnostics;
using Dratanor.Office;
using Dratanor.PowerPoint.Internals;
using IPPtPresentation = Microsoft.Office.Interop.PowerPoint.Presentation;
using Microsoft.Office.Core;
using System;
using Dratanor.Office.InteropServices;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using Dratanor.Foundation;
using Microsoft.Office.Interop.PowerPoint;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.PowerPoint
{
    internal sealed partial class Presentation : IPresentationInternal
    {
        /// <summary>
        /// Shared by every Presentation instance and advanced through PrefetchNextAvailableId.
        /// </summary>
        private static int s_idCounter;
        private readonly Application _application;
        /// <summary>
        /// Slide-range wrappers handed out by GetWrapped(SlideRange); NotifyDisposed removes an
        /// entry, and Dispose disposes whatever is still in the set.
        /// </summary>
        private readonly HashSet<ISlideRangeInternal> _cachedSlideRanges = new HashSet<ISlideRangeInternal>();
        private readonly IPPtPresentation _com_presentation;
        private readonly IComRelease _comRelease;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.CustomerData, CustomerData> _customerData;
        private readonly LazyDisposableComObject<CustomXMLParts, CustomXmlPartCollection> _customXmlPartCollection;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Designs, DesignCollection> _designs;
        private readonly IDispatcherGuard _dispatcherGuard;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ExtraColors, ExtraColors> _extraColors;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Fonts, FontCollection> _fonts;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Guides, GuideCollection> _guides;
        /// <summary>
        /// Set by the first Dispose, so later calls return before any teardown runs.
        /// </summary>
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PageSetup, PageSetup> _pageSetup;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.SectionProperties, SectionPropertyCollection> _sectionProperties;

        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Slides, SlideCollection> _slides;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.Tags, TagCollection> _tagCollection;
        private readonly LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.DocumentWindows, DocumentWindowCollection> _windows;

        /// <summary>
        /// Interlocked.Increment makes the bump atomic and returns the new value, so concurrent
        /// callers get distinct ids: starting from 0, the first call returns 1 and the next returns
        /// 2.
        /// </summary>
        internal static int PrefetchNextAvailableId() => Interlocked.Increment(ref s_idCounter);

        /// <summary>
        /// The COM field is assigned before the holders are built, and their fetch delegates read
        /// _com_presentation only when invoked. The factories for designs, slides, windows and page
        /// setup also receive this presentation, so those wrappers can refer back to it.
        /// </summary>
        internal Presentation(IPPtPresentation com_presentation, Application application,
                              IComRelease comRelease, IDispatcherGuard dispatcherGuard)
        {
            _com_presentation = com_presentation;
            _application = application;
            _comRelease = comRelease;
            _dispatcherGuard = dispatcherGuard;

            _tagCollection = new LazyDisposableComObject<Tags, TagCollection>(
                () => _com_presentation.Tags,
                n => new TagCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _sectionProperties = new LazyDisposableComObject<SectionProperties, SectionPropertyCollection>(
                () => _com_presentation.SectionProperties,
                n => new SectionPropertyCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            // Unlike the other factories, this one hands the wrapper only the COM object, without
            // the release or dispatcher objects.
            _customXmlPartCollection = new LazyDisposableComObject<CustomXMLParts, CustomXmlPartCollection>(
                () => _com_presentation.CustomXMLParts, 
                n => new CustomXmlPartCollection(n),
                dispatcherGuard: dispatcherGuard);

            _customerData = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.CustomerData, CustomerData>(
                () => _com_presentation.CustomerData,
                n => new CustomerData(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _designs = new LazyDisposableComObject<Designs, DesignCollection>(
                () => _com_presentation.Designs,
                n => new DesignCollection(n, this, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _slides = new LazyDisposableComObject<Slides, SlideCollection>(
                () => _com_presentation.Slides,
                n => new SlideCollection(n, this, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _windows = new LazyDisposableComObject<DocumentWindows, DocumentWindowCollection>(
                () => _com_presentation.Windows,
                n => new DocumentWindowCollection(this, n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _pageSetup = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.PageSetup, Dratanor.PowerPoint.PageSetup>(
                () => _com_presentation.PageSetup,
                n => new Dratanor.PowerPoint.PageSetup(this, n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _guides = new LazyDisposableComObject<Guides, GuideCollection>(
                () => _com_presentation.Guides,
                n => new GuideCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _extraColors = new LazyDisposableComObject<Microsoft.Office.Interop.PowerPoint.ExtraColors, Dratanor.PowerPoint.ExtraColors>(
                () => _com_presentation.ExtraColors,
                n => new Dratanor.PowerPoint.ExtraColors(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);

            _fonts = new LazyDisposableComObject<Fonts, FontCollection>(
                () => _com_presentation.Fonts,
                n => new FontCollection(n, comRelease, dispatcherGuard),
                dispatcherGuard: dispatcherGuard);
        }

        /// <summary>
        /// Explicit IPresentation members map onto the typed properties below. Slides reads the
        /// lazy holder directly rather than through the Slides property, which gives the same
        /// result.
        /// </summary>
        IApplication IPresentation.Application => this._application;
        IDesignCollection IPresentation.Designs => this.Designs;
        IFontCollection IPresentation.Fonts => this.Fonts;
        ISlideCollection IPresentation.Slides => this._slides.GetValue();
        IDocumentWindowCollection IPresentation.Windows => this.Windows;

        public ICustomerData CustomerData => _customerData.GetValue();

        public ICustomXmlPartCollection CustomXmlParts => _customXmlPartCollection.GetValue();

        /// <summary>
        /// Converts between the library's LanguageID and Office's MsoLanguageID by plain numeric
        /// cast, so both enums must share values; no dispatcher check is done in either accessor.
        /// </summary>
        public LanguageID DefaultLanguageID
        {
            get
            {
                try
                {
                    return (LanguageID)_com_presentation.DefaultLanguageID;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }

            set
            {
                try
                {
                    _com_presentation.DefaultLanguageID = (MsoLanguageID)value;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public DesignCollection Designs => _designs.GetValue();

        public IExtraColors ExtraColors => _extraColors.GetValue();

        public bool Final
        {
            get
            {
                try
                {
                    return _com_presentation.Final;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public FontCollection Fonts => _fonts.GetValue();

        public string FullName
        {
            get
            {
                try
                {
                    return _com_presentation.FullName;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IGuideCollection Guides => _guides.GetValue();

        public string Name
        {
            get
            {
                try
                {
                    return _com_presentation.Name;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public IPageSetup PageSetup => _pageSetup.GetValue();

        public string Path
        {
            get
            {
                try
                {
                    return _com_presentation.Path;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                try
                {
                    // PowerPoint reports read-only state as an MsoTriState. Only msoTrue yields
                    // true, so msoFalse and every other tri-state value read as false.
                    return _com_presentation.ReadOnly == MsoTriState.msoTrue;
                }
                catch (Exception e)
                {
                    throw ExceptionWrapper.WrapException(e);
                }
            }
        }

        public ISectionPropertyCollection SectionProperties => _sectionProperties.GetValue();

        public ISlideCollectionInternal Slides => _slides.GetValue();

        public ITagCollection Tags => _tagCollection.GetValue();

        internal DocumentWindowCollection Windows => _windows.GetValue();

        /// <summary>
        /// Closing the document neither disposes this wrapper nor releases its COM reference, so
        /// Dispose is still needed afterwards.
        /// </summary>
        public void Close()
        {
            // The dispatcher check sits outside the try, so a failure there reaches the caller
            // without going through ExceptionWrapper.
            _dispatcherGuard.CheckDispatcher();
            try
            {
                _com_presentation.Close();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public void Dispose()
        {
            _dispatcherGuard.CheckDispatcher();
            // When CompareExchangeTo returns true the method stops here, which makes repeat calls
            // do nothing.
            if (_isDisposed.CompareExchangeTo(true))
                return;

            // The set is copied and cleared before the loop. A range that removes itself through
            // NotifyDisposed during its own Dispose then cannot change a HashSet that is being
            // enumerated, which would throw InvalidOperationException.
            ImmutableArray<ISlideRangeInternal> reallyRemainingSlideRanges = _cachedSlideRanges.ToImmutableArray();
            _cachedSlideRanges.Clear();
            foreach (var slideRange in reallyRemainingSlideRanges)
                slideRange.Dispose();

            // Child wrappers are disposed before the presentation's own COM reference is released
            // at the end.
            _fonts.Dispose();
            _extraColors.Dispose();
            _guides.Dispose();
            _pageSetup.Dispose();
            _slides.Dispose();
            _designs.Dispose();
            _tagCollection.Dispose();
            _sectionProperties.Dispose();
            _customXmlPartCollection.Dispose();
            _customerData.Dispose();
            _windows.Dispose();

            _comRelease.IfComObjectThenRelease(_com_presentation);
        }

        /// <summary>
        /// Resolves a custom layout by first wrapping its design through Designs.GetWrapped, then
        /// asking that design's slide master's CustomLayouts collection for the layout wrapper.
        /// isCaptured comes from that collection and tells the caller whether it still owns
        /// com_customLayout.
        /// </summary>
        public ICustomLayoutInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.CustomLayout com_customLayout, out bool isCaptured)
        {
            // Read before the try, so a COM failure here is not wrapped and leaves no design
            // reference to release.
            var com_design = com_customLayout.Design;
            try
            {
                var isDesignCaptured = false;
                try
                {
                    var design = this.Designs.GetWrapped(com_design, out isDesignCaptured);
                    var customLayout = design.SlideMaster.CustomLayouts.GetWrapped(com_customLayout, out isCaptured);
                    return customLayout;
                }
                finally
                {
                    // If the design collection captured com_design, its wrapper owns the
                    // reference; otherwise the reference is released here, even when wrapping the
                    // layout failed.
                    if (!isDesignCaptured)
                        _comRelease.IfComObjectThenRelease(com_design);
                }
            }
            catch (Exception e)
            {
                throw e.WrapException();
            }
        }

        /// <summary>
        /// Each call builds a fresh SlideRange wrapper with no lookup of earlier ones, tracks it
        /// for Dispose and always reports it captured. Callers therefore must not release
        /// com_slideRange themselves.
        /// </summary>
        public ISlideRangeInternal GetWrapped(Microsoft.Office.Interop.PowerPoint.SlideRange com_slideRange, out bool isCaptured)
        {
            var slineRange = new SlideRange(com_slideRange, this, _comRelease, _dispatcherGuard, true);
            _cachedSlideRanges.Add(slineRange);
            isCaptured = true;
            return slineRange;
        }

        /// <summary>
        /// Uses == on interface-typed references, which is reference equality, so it matches only
        /// the very same COM object reference.
        /// </summary>
        internal bool IsComEquivalent(IPPtPresentation com_presentation) => _com_presentation == com_presentation;

        /// <summary>
        /// HashSet.Remove ignores a range that is not tracked, such as one the set no longer holds
        /// after Dispose cleared it.
        /// </summary>
        public void NotifyDisposed(ISlideRangeInternal slideRange) => _cachedSlideRanges.Remove(slideRange);

        /// <summary>
        /// Reads Designs through its lazy holder and forwards the notification to that collection.
        /// </summary>
        internal void OnColorSchemeChanged() => this.Designs.OnColorSchemeChanged();

        public void SaveCopyAs(string name)
        {
            try
            {
                _dispatcherGuard.CheckDispatcher();
                // Writes a copy in the default format without changing which file this
                // presentation saves to; msoTriStateMixed is passed for the font-embedding
                // argument.
                _com_presentation.SaveCopyAs(name, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public void SavePdfCopyAs(string name)
        {
            try
            {
                _dispatcherGuard.CheckDispatcher();
                // Same call as SaveCopyAs but with ppSaveAsPDF, so the copy at name is written as
                // a PDF.
                _com_presentation.SaveCopyAs(name, PpSaveAsFileType.ppSaveAsPDF, MsoTriState.msoTriStateMixed);
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public void Save()
        {
            try
            {
                // Here the dispatcher check is inside the try, so a failure there is wrapped as
                // well.
                _dispatcherGuard.CheckDispatcher();
                _com_presentation.Save();
            }
            catch (Exception e)
            {
                throw ExceptionWrapper.WrapException(e);
            }
        }

        public void SetLanguage(LanguageID language)
        {
            // No dispatcher check or exception wrapping is done here; both are left to
            // SetLanguageService.
            SetLanguageService.SetLanguage(_com_presentation, language);
        }

        [ExcludeFromCodeCoverage] // Debug Logging.
        public override string ToString()
        {
            // This check runs outside the try, so ToString can still throw; only a failure reading
            // Name falls back to the placeholder text.
            _dispatcherGuard.CheckDispatcher();

            try
            {
                return "Presentation [" + this.Name + "]";
            }
            catch
            {
                return "Presentation: <with inaccessible ComObject>";
            }
        }
    }
}
