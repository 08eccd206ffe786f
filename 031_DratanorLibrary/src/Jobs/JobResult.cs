/*
 * Records a job's model, its status and, for failures only, an exception. Only Failed sets Error.
 * The scheduler reports Pending and Running through these factories before the final result.
 */
using System;

namespace Dratanor.Library.Jobs;

public readonly record struct JobResult<TModel>(
    TModel Model,
    JobStatus Status,
    Exception? Error
)
{
    public static JobResult<TModel> Succeeded(TModel model) =>
        new(model, JobStatus.Succeeded, null);

    public static JobResult<TModel> Failed(TModel model, Exception error) =>
        new(model, JobStatus.Failed, error);

    public static JobResult<TModel> Canceled(TModel model) =>
        new(model, JobStatus.Canceled, null);

    public static JobResult<TModel> Running(TModel model) =>
        new(model, JobStatus.Running, null);

    public static JobResult<TModel> Pending(TModel model) =>
        new(model, JobStatus.Pending, null);
}
