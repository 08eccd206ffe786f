/*
 * Turns a list of project merge notifications into the messages shown to the user, and offers a
 * command that asks the view to close. The constructor does all the work: it drops repeated
 * notifications, maps each one to an ErrorVM through CreateVM and sets HasConflicts. The project
 * binder is used only to turn a conflict's page key into a slide number. CloseCommand raises
 * RequestClose with this view model as the sender.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Library.Commands;
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Logging;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Events;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    public sealed class SerializationErrorVM : ViewModelBase, ICloseRequester
    {
        private readonly ProjectBinder _projectBinder;
        private EventSource<ICloseRequester, System.EventArgs> _requestClose;

        internal SerializationErrorVM(ProjectBinder projectBinder, ImmutableArray<IProjectMergeNotification> errors)
        {
            _projectBinder = projectBinder ?? throw new ArgumentNullException(nameof(projectBinder));

            // ToArray runs CreateVM once, here, so later reads of Messages repeat neither the
            // mapping nor the logging. Distinct compares notifications by their own equality.
            Messages = errors
                .Distinct()
                .Select(CreateVM)
                .ToArray();

            // Page conflicts and unmerged errors count as conflicts. Data service, object,
            // newer-version and read-error notifications do not.
            HasConflicts = errors.Where(x => x is PageConflictProjectMergeNotification || x is ErrorProjectMergeNotification).Any();

            CloseCommand = new RelayCommand(() => _requestClose.Raise(this, System.EventArgs.Empty));
        }

        public ICommand CloseCommand { get; }
        public bool HasConflicts { get; }
        public IEnumerable<ErrorVM> Messages { get; }
        public IEvent<ICloseRequester, System.EventArgs> RequestClose => _requestClose.Get();

        private ErrorVM CreateVM(IProjectMergeNotification notification)
        {
            switch (notification)
            {
                case PageConflictProjectMergeNotification conflictNotification:
                    // The position in the page binder list gives the slide order. Adding one turns
                    // the zero-based index into the number users see, so the first page reads 1.
                    int slideIndex = _projectBinder.PageBinders.FindIndex(x => x.Page.Key == conflictNotification.PageKey);
                    slideIndex++;

                    return new ErrorVM($"Auto resolved conflict on slide number {slideIndex}");

                case DataServiceConflictProjectMergeNotification dataServiceConflictNotification:
                    return new ErrorVM("Auto resolved conflict with data connection. Please check that you have the right data in your objects");

                case PageObjectConflictProjectMergeNotification pageObjectConflictNotification:
                    return new ErrorVM("Auto resolved conflict with object. Please check that your objects look the right");

                case ErrorProjectMergeNotification errorProjectMergeNotification:
                    return new ErrorVM("We are really sorry! Multiple edits were found on the page and conflicts could not be merged. Your changes have been reverted");
                case SerializationSyncronizationNotificationNewerVersion newerVersionNotification:
                    return new ErrorVM("We found data in the presentation saved with a newer version of grunt (" + newerVersionNotification.Version.ToDisplay() + ") that could not be read.  Please upgrade Grunt and reopen the presentation");

                case SerializationSyncronizationNotificationReadError readErrorNotification:
                    return new ErrorVM("There is grunt data in your presentation that could not be loaded. You can continue to use the presentation, but you will not be able to edit any og your existing Grunt objects.");
            }

            // A notification type not matched above is logged by its type name and gets a generic
            // message instead of an exception.
            Logger.Log("Unknown notification type: " + notification.GetType().Name);
            return new ErrorVM("Unknown error reading presentation data");
        }

        public class ErrorVM
        {
            public ErrorVM(string message)
            {
                Message = message;
            }

            public string Message { get; }
        }
    }
}
