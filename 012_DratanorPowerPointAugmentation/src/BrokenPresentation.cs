/*
 * Stands in for a presentation that cannot be used. Every property getter, event accessor and
 * method throws a new BrokenPresentationException. Callers can still hold it as an IPresentation,
 * but any member access fails, including subscribing to ColorSchemeChanged, HistoryChanged or
 * Saving. The core presentation passed to the constructor is stored in a field.
 */
using System;
using Dratanor.Events;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using Dratanor.PowerPoint.Augmentation.Exceptions;

namespace Dratanor.PowerPoint.Augmentation
{
	public sealed class BrokenPresentation : IPresentation
	{
		private global::Dratanor.PowerPoint.IPresentation _corePresentation;

		public BrokenPresentation(
			global::Dratanor.PowerPoint.IPresentation corePresentation)
		{
			_corePresentation = corePresentation;
		}

		public ICustomerData CustomerData
		{
			get { throw GetException(); }
		}

		public ICustomXml CustomXml
		{
			get { throw GetException(); }
		}

		public IExtraColors ExtraColors
		{
			get { throw GetException(); }
		}

		public IFontCollection Fonts
		{
			get { throw GetException(); }
		}

		public string FullName
		{
			get { throw GetException(); }
		}

		public IGuideCollection Guides
		{
			get { throw GetException(); }
		}

		public IPageSetup PageSetup
		{
			get { throw GetException(); }
		}

		public string Path
		{
			get { throw GetException(); }
		}

		public IObservable<PresentationEditState> PresentationEditStateChanged
		{
			get { throw GetException(); }
		}

		public ISectionPropertyCollection Sections
		{
			get { throw GetException(); }
		}

		public ISlideMasterCollection SlideMasters
		{
			get { throw GetException(); }
		}

		public ISlideCollection Slides
		{
			get { throw GetException(); }
		}

		public ITags Tags
		{
			get { throw GetException(); }
		}

		public IDocumentWindowCollection Windows
		{
			get { throw GetException(); }
		}

		public IEvent<IPresentation, EventArgs> ColorSchemeChanged =>
			throw GetException();

		public IEvent<IPresentation, HistoryChangedEventArgs> HistoryChanged =>
			throw GetException();

		public IEvent<IPresentation, EventArgs> Saving =>
			throw GetException();

		/// <summary>
		/// Returns the exception instead of throwing it, so each member can write "throw
		/// GetException()" as an expression and every throw gets a new instance.
		/// </summary>
		private Exception GetException()
		{
			return new BrokenPresentationException();
		}

		public void Close()
		{
			throw GetException();
		}

		public void ForceSynchronize()
		{
			throw GetException();
		}

		public void SaveCopyAs(string fileName)
		{
			throw GetException();
		}

		public void SavePdfCopyAs(string fileName)
		{
			throw GetException();
		}

		public void Save()
		{
			throw GetException();
		}

		public void SetLanguage(Language language)
		{
			throw GetException();
		}

		/// <summary>
		/// Even this expression-bodied property throws, so reading the default language fails like
		/// every other member.
		/// </summary>
		public Dratanor.Office.LanguageID DefaultLanguageID => throw GetException();

		public int StartNewUndoEntry()
		{
			throw GetException();
		}

		public void SyncHistory()
		{
			throw GetException();
		}

		public void SynchronizeAllTags()
		{
			throw GetException();
		}
	}
}
