/*
 * Describes the host application as seen through this library: its active window, build and
 * version strings, command bars and open presentations, plus events for presentations, slides,
 * windows, selection and color scheme changes. Each event is an IEvent whose sender type is
 * IApplication and whose payload is one of the EventArguments classes, or a DataEventArgs carrying
 * an IDocumentWindow for window activation and deactivation, alongside the Quit and
 * StartNewUndoEntry commands.
 */
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.PowerPoint.EventArguments;

namespace Dratanor.PowerPoint {
    public interface IApplication {
        IDocumentWindow ActiveWindow { get; }

        string Build { get; }

        ICommandBars CommandBars { get; }

        IPresentationCollection Presentations { get; }

        string Version { get; }

		IEvent<IApplication, ColorSchemeChangedEventArgs> ColorSchemeChanged { get; }

        IEvent<IApplication, NewOrOpenPresentationEventArgs> NewOrOpenPresentation { get; }

        IEvent<IApplication, PresentationBeforeSaveEventArgs> PresentationBeforeSave { get; }

        IEvent<IApplication, PresentationCloseFinalEventArgs> PresentationCloseFinal { get; }

        IEvent<IApplication, PresentationNewSlideEventArgs> PresentationNewSlide { get; }

        IEvent<IApplication, DataEventArgs<IDocumentWindow>> WindowActivated { get; }

        IEvent<IApplication, DataEventArgs<IDocumentWindow>> WindowDeactivated { get; }

        IEvent<IApplication, WindowSelectionChangeEventArgs> WindowSelectionChanged { get; }

		/// <summary>
		/// Closes the host as its Exit command does, asking to save what is unsaved.
		/// </summary>
		void Quit();
		void StartNewUndoEntry();
    }
}
