using System.Threading.Tasks;

namespace Dratanor.Library.Jobs;
/// <summary>
/// Defines the interface for an async job runner.
/// </summary>
/// <typeparam name="TModel">The type of the model.</typeparam>
public interface IJobRunner<TModel>
{
	/// <summary>
	/// Runs one job for model and reports its outcome in the JobResult rather than by awaiting it
	/// alone.
	/// </summary>
	Task<JobResult<TModel>> RunAsync(TModel model);
}
