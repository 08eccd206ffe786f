/*
 * Defines the augmented host application: its active and open top-level windows, presentations,
 * command bars, ribbon, version and Win32 access, with events for a change of active window and
 * for startup. Start takes the raw COM application object together with a Win32 wrapper.
 */
using Dratanor.Library.Events.EventArguments;
using Dratanor.Events;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using System;
using Dratanor.Office.Augmentation.Services;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IApplication
    {
        IApplicationWindow ActiveWindow { get; }
        ICommandBars CommandBars { get; }

        IEvent<IApplication, DataEventArgs<IApplicationWindow>> ActiveWindowChanged { get; }

        IInteraction Interaction { get; }

        IPresentationCollection Presentations { get; }

        IRibbon Ribbon { get; }
        /// <summary>
        /// Nullable, so a caller must handle it having no value.
        /// </summary>
        PowerPointVersion? Version { get; }

        IWin32Api Win32Api { get; }

        IApplicationWindowCollection Windows { get; }

        IEvent<IApplication, EventArgs> Started { get; }
        void Dispose();
        /// <summary>
        /// Closes the host as its Exit command does.
        /// </summary>
        void Quit();
        void Start(Microsoft.Office.Interop.PowerPoint.Application com_application, IWin32Api win32Api);
        void Stop();
    }
}
