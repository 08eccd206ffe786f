namespace Dratanor.Library.Jobs;

/// <summary>
/// NotStarted is zero, so a default JobStatus reads as not started; Succeeded, Failed and Canceled
/// are the end states.
/// </summary>
public enum JobStatus
{
	/// <summary>
	/// The state of a job before it is started.
	/// </summary>
	NotStarted = 0,
	/// <summary>
	/// The state of a job that has not begun executing.
	/// </summary>
	Pending,
	/// <summary>
	/// The state of a job that is executing.
	/// </summary>
	Running,
	/// <summary>
	/// The state of a job that has succeeded.
	/// </summary>
	Succeeded,
	/// <summary>
	/// The state of a job that has failed.
	/// </summary>
	Failed,
	/// <summary>
	/// The state of a job that has been cancelled.
	/// </summary>
	Canceled
}
