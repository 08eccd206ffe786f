using System.Collections.Immutable;
using System.Threading.Tasks;

namespace Dratanor.Library.Jobs;
/// <summary>
/// Defines the contract for a thread safe runner of async <see cref="JobDefinition{TModel}"/> instances.
/// </summary>
/// <typeparam name="TModel">The type of the model.</typeparam>
public interface IJobScheduler<TModel>
{
	/// <summary>
	/// Runs the whole batch and returns one combined result; an empty array is allowed by the
	/// signature.
	/// </summary>
	Task<JobCollectionResult<TModel>> RunAsync(ImmutableArray<JobDefinition<TModel>> jobs);
}
