namespace Dratanor.Library.Jobs;
/// <summary>
/// Defines a contract for a UI instance with which to present <see cref="JobResult{TModel}"/> instances.
/// </summary>
/// <typeparam name="TModel">The type of the model.</typeparam>
public interface IJobUiContainer<TModel>
{
	/// <summary>
	/// May be called from the thread that runs the job, so implementations must marshal to the UI
	/// thread themselves.
	/// </summary>
	void UpdateJobStatus(JobResult<TModel> result);
}
