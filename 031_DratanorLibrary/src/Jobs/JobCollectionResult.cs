/*
 * Holds the per-job results of one scheduler run; the non-generic Empty helper builds one whose
 * job array is empty.
 */
using System.Collections.Immutable;

namespace Dratanor.Library.Jobs;

public static class JobCollectionResult
{
    public static JobCollectionResult<TModel> Empty<TModel>() =>
        new(ImmutableArray<JobResult<TModel>>.Empty);
}

public sealed class JobCollectionResult<TModel>
{
    public JobCollectionResult(ImmutableArray<JobResult<TModel>> jobs) => Jobs = jobs;
    public ImmutableArray<JobResult<TModel>> Jobs { get; }
}
