using System.Reactive.Concurrency;

namespace Dratanor.Oak.Core.Threading;

/// <summary>
/// Runs work away from the UI thread.
/// </summary>
public interface IBackgroundScheduler : IScheduler
{
}
