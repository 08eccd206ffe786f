using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Services;
using Dratanor.Office.Exceptions;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using Dratanor.PowerPoint.Augmentation.Services;
using Dratanor.PowerPoint.Augmentation.Tags;
using ICorePresentation = Dratanor.PowerPoint.IPresentation;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// The augmented presentation: its slides, masters, windows, guides and tags kept in step with the
    /// host, its edit state, and the history points that tie the host's undo list to the add-in's.
    /// </summary>
    public sealed class Presentation : IPresentationInternal, ISlideParent, IDisposable
    {
        /// <summary>
        /// The presentation tag that holds the current history point. Each machine writes its own
        /// tag, so points written elsewhere are never read as this session's undo or redo.
        /// </summary>
        private const string HistoryPointTagPrefix = "GRUNT-HISTORYPOINT-";

        private readonly ICorePresentation _corePresentation;
        private readonly CustomerData _customerData;
        private readonly CustomXml _customXml;
        private readonly BehaviorSubject<PresentationEditState> _editState;
        private readonly ExtraColors _extraColors;
        private readonly IGuideCollection _guides;
        private readonly string _historyPointTagName;
        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
        private readonly PageSetup _pageSetup;
        private readonly SectionPropertyCollection _sections;
        private readonly SlideMasterCollection _slideMasters;
        private readonly SlideCollection _slides;
        private readonly Subject<long> _tagSync = new Subject<long>();
        private readonly TagsHandler _tags;
        private readonly DocumentWindowCollection _windows;
        private EventSource<IPresentation, EventArgs> _colorSchemeChanged;
        private EventSource<IPresentation, HistoryChangedEventArgs> _historyChanged;
        private EventSource<IPresentation, EventArgs> _saving;
        private int _historyPoint;
        private int _lastHistoryPoint;
        private long _tagSyncCount;

        internal Presentation(ICorePresentation corePresentation, IDispatcherGuard dispatcherGuard, IWin32Api win32Api,
                              IMachineIdentification machineIdentification)
        {
            _corePresentation = corePresentation ?? throw new ArgumentNullException(nameof(corePresentation));
            _historyPointTagName = HistoryPointTagPrefix + machineIdentification.Identifier;
            _customerData = new CustomerData(() => corePresentation.CustomerData);
            _customXml = new CustomXml(() => corePresentation.CustomXmlParts);
            _extraColors = new ExtraColors(corePresentation.ExtraColors);
            _guides = ReadGuides(corePresentation);
            _pageSetup = new PageSetup(corePresentation);
            _sections = new SectionPropertyCollection(corePresentation.SectionProperties);
            _tags = new TagsHandler(() => corePresentation.Tags, new TagsSynchronizer(_tagSync));
            // Masters come before slides: every slide asks for the augmented layout it uses.
            _slideMasters = new SlideMasterCollection(this, dispatcherGuard);
            _slides = new SlideCollection(this, () => corePresentation.Slides, dispatcherGuard, _tagSync);
            _windows = new DocumentWindowCollection(this, () => corePresentation.Windows, dispatcherGuard, win32Api);
            _editState = new BehaviorSubject<PresentationEditState>(ReadEditState());
            // A presentation opened again keeps counting from the point it was saved with.
            _historyPoint = ReadHistoryPoint();
            _lastHistoryPoint = _historyPoint;
        }

        #region Properties

        ISlideMasterCollection IPresentation.SlideMasters => _slideMasters;

        ISlideMasterCollectionInternal IPresentationInternal.SlideMasters => _slideMasters;

        ISlideCollection IPresentation.Slides => _slides;

        ISlideCollectionInternal IPresentationInternal.Slides => _slides;

        IDocumentWindowCollection IPresentation.Windows => _windows;

        IDocumentWindowCollectionInternal IPresentationInternal.Windows => _windows;

        internal ICorePresentation CorePresentation => _corePresentation;

        ICorePresentation IPresentationInternal.CorePresentation => _corePresentation;

        public ICustomerData CustomerData => _customerData;

        public ICustomXml CustomXml => _customXml;

        public IExtraColors ExtraColors => _extraColors;

        /// <summary>
        /// A new list of the fonts in use on each read; a read-only presentation lists none.
        /// </summary>
        public IFontCollection Fonts => _corePresentation.ReadOnly
            ? new ReadOnlyFontCollection()
            : new FontCollection(() => _corePresentation.Fonts);

        public string FullName => _corePresentation.FullName;

        public IGuideCollection Guides => _guides;

        public string Name => _corePresentation.Name;

        public IPageSetup PageSetup => _pageSetup;

        public string Path => _corePresentation.Path;

        public IObservable<PresentationEditState> PresentationEditStateChanged => _editState.DistinctUntilChanged();

        public ISectionPropertyCollection Sections => _sections;

        internal SlideMasterCollection SlideMasters => _slideMasters;

        internal SlideCollection Slides => _slides;

        public ITags Tags => _tags;

        internal DocumentWindowCollection Windows => _windows;

        public IEvent<IPresentation, EventArgs> ColorSchemeChanged => _colorSchemeChanged.Get();

        public IEvent<IPresentation, HistoryChangedEventArgs> HistoryChanged => _historyChanged.Get();

        public IEvent<IPresentation, EventArgs> Saving => _saving.Get();

        #endregion

        #region Methods

        /// <summary>
        /// Hosts that know no guides give a collection that stays empty.
        /// </summary>
        private static IGuideCollection ReadGuides(ICorePresentation corePresentation)
        {
            try
            {
                _ = corePresentation.Guides.Count;
                return new GuideCollection(() => corePresentation.Guides);
            }
            catch (MemberNotAvailableException)
            {
                return new UnsupportedGuideCollection();
            }
        }

        private PresentationEditState ReadEditState()
        {
            if (_corePresentation.Final)
                return PresentationEditState.Final;
            return _corePresentation.ReadOnly ? PresentationEditState.ReadOnly : PresentationEditState.Editable;
        }

        /// <summary>
        /// A presentation without the tag, or with a value that is no number, is at point 0.
        /// </summary>
        private int ReadHistoryPoint()
        {
            var value = _tags.GetValueByName(_historyPointTagName);
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var historyPoint)
                ? historyPoint
                : 0;
        }

        public void Close() => _corePresentation.Close();

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
                return;
            _windows.Dispose();
            _tagSync.OnCompleted();
            _editState.OnCompleted();
        }

        public void ForceSynchronize()
        {
            _slideMasters.DeepSynchronize();
            _slides.Synchronize();
            (_guides as GuideCollection)?.DeepSynchronize();
            _pageSetup.Synchronize();
            _windows.Synchronize();
            SynchronizeEditableState();
            SynchronizeAllTags();
        }

        ICustomLayoutInternal ISlideParent.GetAugmentedCustomLayout(PowerPoint.ICustomLayout customLayout)
        {
            var slideMaster = _slideMasters.GetAugmented(customLayout.Design);
            return slideMaster.CustomLayouts.GetAugmented(customLayout);
        }

        /// <summary>
        /// The masters of the recoloured slides take the new theme first, so the event's handlers
        /// read the new colours.
        /// </summary>
        internal void OnColorSchemeChanged(PowerPoint.ISlideRange slideRange)
        {
            foreach (PowerPoint.ISlide coreSlide in slideRange)
                ((ISlideParent)this).GetAugmentedCustomLayout(coreSlide.CustomLayout).SlideMaster.OnColorSchemeChanged();
            _colorSchemeChanged.Raise(this, EventArgs.Empty);
        }

        internal void OnSaving() => _saving.Raise(this, EventArgs.Empty);

        public void Save() => _corePresentation.Save();

        public void SaveCopyAs(string fileName) => _corePresentation.SaveCopyAs(fileName);

        public void SavePdfCopyAs(string fileName) => _corePresentation.SavePdfCopyAs(fileName);

        public void SetLanguage(Language language) => _corePresentation.SetLanguage((LanguageID)(int)language);

        public LanguageID DefaultLanguageID => _corePresentation.DefaultLanguageID;

        /// <summary>
        /// Opens a host undo entry and writes a new history point into it, so undoing the entry
        /// brings the previous point back. Points only grow, also after an undo, so a larger point
        /// always lies later in the history.
        /// </summary>
        public int StartNewUndoEntry()
        {
            _corePresentation.Application.StartNewUndoEntry();
            var historyPoint = Math.Max(_lastHistoryPoint, ReadHistoryPoint()) + 1;
            _tags.Add(_historyPointTagName, historyPoint.ToString(CultureInfo.InvariantCulture));
            _lastHistoryPoint = historyPoint;
            _historyPoint = historyPoint;
            return historyPoint;
        }

        /// <summary>
        /// Reads the history point the host now holds; when an undo or redo changed it, HistoryChanged
        /// tells from which point to which.
        /// </summary>
        public void SyncHistory()
        {
            var historyPoint = ReadHistoryPoint();
            if (historyPoint == _historyPoint)
                return;
            var oldHistoryPoint = _historyPoint;
            _historyPoint = historyPoint;
            _historyChanged.Raise(this, new HistoryChangedEventArgs(oldHistoryPoint, historyPoint));
        }

        /// <summary>
        /// One tick for every tag observer of this presentation: each reads its tag again.
        /// </summary>
        public void SynchronizeAllTags() => _tagSync.OnNext(++_tagSyncCount);

        public void SynchronizeEditableState() => _editState.OnNext(ReadEditState());

        public override string ToString() => $"Presentation [{Name}]";

        #endregion
    }
}
