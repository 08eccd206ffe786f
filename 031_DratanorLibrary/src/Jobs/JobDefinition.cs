/*
 * Pairs a job's model with the container that receives its status updates.
 */
namespace Dratanor.Library.Jobs;

public readonly record struct JobDefinition<TModel>(
    TModel Model,
    IJobUiContainer<TModel> Container
);
