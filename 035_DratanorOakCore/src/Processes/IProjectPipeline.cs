/*
 * Pipeline that takes Project inputs and emits ProjectResult outputs, and adds previews, a
 * subscriber count stream, background handler subscriptions and suspension through a disposable.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public interface IProjectPipeline : IPipelineSource<Project>, IPipelineTarget<ProjectResult>
{
    ProjectResult Preview(Project input);
    IObservable<int> SubscriberCount();
    void Subscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler);
    IDisposable Suspend();
    void Unsubscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler);
}
