/*
 * Creates a timer from a due time, a period and a callback taking a long, returned as IDisposable.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
	using System;

	public interface ITimerFactory
	{
		IDisposable CreateTimer(TimeSpan dueTime, TimeSpan period, Action<long> callback);
	}
}
