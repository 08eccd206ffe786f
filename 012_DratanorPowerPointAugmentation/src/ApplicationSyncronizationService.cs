/*
 * Runs a periodic synchronization loop. A reactive timer fires first after 150 ms and then every
 * 50 ms. Each tick records its index and posts SyncTick to the dispatcher at Input priority. There
 * the strategy's Tick runs unless the service is suspended or a newer tick has been recorded
 * since.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using Dratanor.Library.Optimization;
using Dratanor.Logging;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.Synchronization;

namespace Dratanor.PowerPoint.Augmentation
{
	internal class ApplicationSyncronizationService
	{
		private readonly Application _application;
		private readonly Dratanor.Office.IDispatcherGuard _dispatcherGuard;
		private readonly ISynchronizationStrategy _strategy;
		private readonly SuspendService _suspendService = new SuspendService();
		private long _currentStep;
		private IDisposable _subscription;
		
		private bool _started;
		
		internal ApplicationSyncronizationService(
			Application application,
			IDispatcherGuard dispatcherGuard,
			ISynchronizationStrategy strategy)
		{
			_application = application ?? throw new ArgumentNullException(nameof(application));
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));
			_strategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
		}
		
		private void SyncTick(long stepIndex)
		{
			if (_suspendService.IsSuspended)
				return;

			// Dispatcher posts can pile up, so only the tick matching the latest timer value runs:
			// if ticks 4 and 5 are both queued, tick 4 returns here and only tick 5 calls the
			// strategy.
			if (Interlocked.Read(ref _currentStep) != stepIndex) return;

			try
			{
				_strategy.Tick();
			}
			catch (Exception e)
			{
				Logger.Log(e);
			}
		}

		internal void Start()
		{
			// Repeated Start calls keep the one existing subscription instead of creating a second
			// timer.
			if (_started) return;
			_started = true;
			
			var start = TimeSpan.FromMilliseconds(150);
			var period = TimeSpan.FromMilliseconds(50);
			var timer = Observable.Timer(start, period);

			_subscription = timer.Subscribe(
				x =>
				{
					// Written on the timer thread and read with Interlocked.Read on the dispatcher
					// thread, so the 64-bit index is never seen half-written.
					Interlocked.Exchange(ref _currentStep, x);

					try
					{
						_dispatcherGuard.BeginInvoke(
							() => SyncTick(x),
							System.Windows.Threading.DispatcherPriority.Input
						);
					}
					catch
					{
						// OK: us getting stopped from shutdown outside the main thread is expected
					}
				}
			);
		}

		internal void Stop()
		{
			if (!_started) return;
			_started = false;
			// Disposing stops further timer ticks, but ticks already posted to the dispatcher may
			// still run SyncTick.
			_subscription?.Dispose();
			_subscription = null;
		}

		/// <summary>
		/// While the returned handle is held, queued ticks return early without calling the
		/// strategy.
		/// </summary>
		internal IDisposable Suspend() => _suspendService.Suspend();
	}
}
