/*
 * Starts and stops the single Application wrapper for one PowerPoint COM application, holding the
 * shared services that are passed to every wrapper. Start and Stop must alternate. _runLock
 * serializes the two calls, and _isRunning rejects a second Start or a Stop without a prior Start.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;
using IOLE=Microsoft.Office.Interop.PowerPoint;

namespace Dratanor.PowerPoint
{
	public sealed class ApplicationServices
	{
		private readonly IComRelease _comRelease;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly IOfficeExceptionHandler _exceptionHandler;
		private readonly IThreadContextGateway _threadContextGateway;
		private Application _application;
		private bool _isRunning;

		private readonly object _runLock = new object();

		public ApplicationServices(IOfficeExceptionHandler exceptionHandler,
			IComRelease comRelease, IDispatcherGuard dispatcherGuard, IThreadContextGateway threadContextGateway)
		{
			_exceptionHandler = exceptionHandler;
			_comRelease = comRelease;
			_dispatcherGuard = dispatcherGuard;
			_threadContextGateway = threadContextGateway;
		}

		internal Application Application => _application;

		/// <summary>
		///     Gets a service that facilitates handling exceptions that occur during COM callbacks.
		/// </summary>
		public IOfficeExceptionHandler ExceptionHandler => _exceptionHandler;

		public IApplication Start(IOLE.Application com_application)
		{
			if (com_application == null)
			{
				throw new ArgumentNullException(nameof(com_application));
			}

			lock (_runLock)
			{
				if (_isRunning)
				{
					throw new InvalidOperationException("Cannot start an application that is already running");
				}

				_application = new Application(com_application, _exceptionHandler, _comRelease, _dispatcherGuard,
					_threadContextGateway);
				_isRunning = true;

				return _application;
			}
		}

		public void Stop()
		{
			lock (_runLock)
			{
				if (!_isRunning)
				{
					throw new InvalidOperationException("Cannot stop an application that isn't running");
				}

				try
				{
					// The fields are reset in finally, so even if Shutdown throws, the services
					// return to the stopped state and Start can be called again.
					_application?.Shutdown();
				}
				finally
				{
					_application = null;
					_isRunning = false;
				}
			}

			// Runs outside the lock. Two collect-and-wait passes let the finalizers of dropped
			// wrappers run, then collect whatever those finalizers freed.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}
