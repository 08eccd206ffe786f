namespace Dratanor.Library.Jobs;
/// <summary>
/// Defines a factory that creates <see cref="JobExecutor{TModel}" /> instances.
/// </summary>
/// <typeparam name="TModel">The type of the model.</typeparam>
public interface IJobExecutorFactory<TModel>
{
	/// <summary>
	/// Returns a delegate bound to model; the job runs only when the caller invokes it with a
	/// cancellation token.
	/// </summary>
	JobExecutor<TModel> CreateExecutor(TModel model);
}
