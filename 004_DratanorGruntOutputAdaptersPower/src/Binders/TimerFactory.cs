using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	/// <summary>
	/// Observable timer service
	/// </summary>
	public class TimerFactory : ITimerFactory
	{
		/// <summary>
		/// Create an observable that starts (after the first <paramref name="dueTime"/>) and goes off
		/// every <paramref name="period"/>.
		/// </summary>
		/// <param name="dueTime">Due time for the first timer event </param>
		/// <param name="period">The regular event interval</param>
		/// <param name="callback">The callback to call on each event</param>
		/// <returns></returns>
		public IDisposable CreateTimer(TimeSpan dueTime, TimeSpan period, Action<long> callback)
		{
			// A null callback is rejected here rather than failing on the first tick.
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}

			// Ticks are scheduled on the dispatcher of the calling thread, so the callback runs on
			// that UI thread. The caller must dispose the returned subscription to stop the timer.
			return Observable.Timer(
					dueTime,
					period,
					DispatcherScheduler.Current)
				.Subscribe(x => callback(x));
		}
	}
}
