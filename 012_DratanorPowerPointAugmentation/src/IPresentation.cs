/*
 * Declares an open presentation: its collections (slides, masters, sections, guides, windows), its
 * metadata, save, export and close operations, undo history and language control. It also raises
 * events for color scheme, history, saving and edit state. The presentation collection adds, opens
 * and reports presentations. The internal variant swaps in internal-typed collections and exposes
 * the underlying core presentation.
 */
using System;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IPresentation
    {
        IEvent<IPresentation, EventArgs> ColorSchemeChanged { get; }
        ICustomerData CustomerData { get; }
        ICustomXml CustomXml { get; }
        /// <summary>
        /// The language new text of the presentation is marked with (the host's language id).
        /// </summary>
        Dratanor.Office.LanguageID DefaultLanguageID { get; }
        IExtraColors ExtraColors { get; }
        IFontCollection Fonts { get; }
        string FullName { get; }
        IGuideCollection Guides { get; }
        IEvent<IPresentation, HistoryChangedEventArgs> HistoryChanged { get; }
        IPageSetup PageSetup { get; }
        string Path { get; }
        IObservable<PresentationEditState> PresentationEditStateChanged { get; }
        IEvent<IPresentation, EventArgs> Saving { get; }
        ISectionPropertyCollection Sections { get; }
        ISlideMasterCollection SlideMasters { get; }
        ISlideCollection Slides { get; }
        ITags Tags { get; }
        IDocumentWindowCollection Windows { get; }

        void Close();
        void ForceSynchronize();
        void SaveCopyAs(string fileName);
        void SavePdfCopyAs(string fileName);
        void Save();
        void SetLanguage(Language language);

        int StartNewUndoEntry();

        void SyncHistory();
        void SynchronizeAllTags();
    }

    public interface IPresentationCollection : IEnumerable<IPresentation>
    {
        int Count { get; }
        IEvent<IPresentationCollection, DataEventArgs<IPresentation>> Inserted { get; }
        IEvent<IPresentationCollection, DataEventArgs<IPresentation>> Removed { get; }
        /// <summary>
        /// withWindow defaults to true, so Add() with no argument creates a presentation with a
        /// window.
        /// </summary>
        IPresentation Add(bool withWindow = true);
        /// <summary>
        /// By default the file opens read-write, titled and with a window; to change that a flag
        /// must be named, for example Open(path, readOnly: true).
        /// </summary>
        IPresentation Open(string fileName, bool readOnly = false, bool untitled = false, bool withWindow = true);
    }

    internal interface IPresentationInternal : IPresentation
    {
        PowerPoint.IPresentation CorePresentation { get; }
        /// <summary>
        /// Redeclaring SlideMasters, Slides and Windows hides the public members. Code holding an
        /// IPresentationInternal therefore sees the internal types, while a reference typed as
        /// IPresentation sees the public ones.
        /// </summary>
        ISlideMasterCollectionInternal SlideMasters { get; }
        ISlideCollectionInternal Slides { get; }
        IDocumentWindowCollectionInternal Windows { get; }
        void SynchronizeEditableState();
    }
}
