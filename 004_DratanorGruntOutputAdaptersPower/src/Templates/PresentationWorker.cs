/*
 * Runs caller-supplied work against a presentation opened through the application object, on the
 * dispatcher of the thread that constructed the worker. InvokeAsync queues the request on a task
 * factory with a concurrency level of 1. WorkOnPresentation then resolves the local path and
 * marshals to that dispatcher. There it opens the file with binder initialization suspended, runs
 * the work and closes the presentation.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Threading;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Library.Serializable.Storage;
using Dratanor.Library.Threading;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Templates
{
    public sealed class PresentationWorker : IPresentationWorker
    {
        private readonly IApplication _application;
        private readonly IBinderSuspensionService _binderSuspensionService;
        private readonly Dispatcher _dispatcher;
        private readonly IFileService _fileService;
        private readonly TaskFactory _taskFactory;

        public PresentationWorker(IApplication application, IFileService fileService, IBinderSuspensionService binderSuspensionService)
        {
            _application = application;
            _fileService = fileService;
            _binderSuspensionService = binderSuspensionService;
            _taskFactory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
            // Captured at construction, so the worker must be created on the thread whose
            // dispatcher should run all presentation calls.
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        private async Task<T> DispatcherInvoke<T>(Func<T> action)
        {
            // On the dispatcher thread the work runs inline; otherwise InvokeAsync queues it and
            // the await resumes with its result.
            if (_dispatcher.CheckAccess())
                return action();
            return await _dispatcher.InvokeAsync(action);
        }

        private IPresentation OpenPresentation(string localFilePath, IPresentationCollection presentations)
        {
            using (_binderSuspensionService.SuspendPresentationInitialization())
                return presentations.Open(localFilePath, true, true, false);
        }

        private async Task<T> WorkOnPresentation<T>(IFilePath filePath, Func<IPresentation, T> work)
        {
            string localFilePath = _fileService.GetLocalFilePath(filePath);
            if (localFilePath == null)
                throw new FileNotFoundException(string.Format("Could not find {0}", filePath));
            return await DispatcherInvoke(
                () =>
                {
                    IPresentationCollection presentations = _application.Presentations;
                    if (presentations == null)
                        throw new InvalidOperationException("Application is not initialized");
                    IPresentation presentation = OpenPresentation(localFilePath, presentations);
                    try
                    {
                        return work( presentation);
                    }
                    finally
                    {
                        // Closing in finally releases the presentation even when the work throws;
                        // the exception still reaches the caller.
                        presentation.Close();
                    }
                }).ConfigureAwait(false);
        }

        public Task<T> InvokeAsync<T>(IFilePath filePath, Func<IPresentation, T> work)
        {
            // StartNew yields a Task of Task<T>, and Unwrap flattens it so the caller awaits the
            // work's own result or exception.
            return _taskFactory.StartNew(() => WorkOnPresentation(filePath, work)).Unwrap();
        }
    }
}
