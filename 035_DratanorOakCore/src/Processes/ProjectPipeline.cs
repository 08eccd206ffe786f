/*
 * Exposes a project pipeline by wrapping one generic Pipeline of Project to ProjectResult, built
 * from the supplied process and starting project, and forwards every member to it unchanged,
 * except that Push runs inside a named profiling session.
 */
using Dratanor.Diagnostics;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Processes
{
	public sealed class ProjectPipeline : IProjectPipeline
	{
		private readonly Pipeline<Project, ProjectResult> _pipeline;

		public ProjectPipeline(
			Project initialProject,
			IProcess<Project, ProjectResult> process)
		{
			// The inner pipeline receives both the process and the initial project.
			_pipeline = new Pipeline<Project, ProjectResult>(process, initialProject);
		}

		public Project LastInput => _pipeline.LastInput;

		public ProjectResult LastResult => _pipeline.LastResult;

		public ProjectResult Preview(Project input)
		{
			return _pipeline.Preview(input);
		}

		public void Push(Project input)
		{
			// The using block ends the profiling session when Push returns or throws.
			using (Profiler.NewProfilingSession("ProjectPipeline.Push"))
			{
				_pipeline.Push(input);
			}
		}

		public IDisposable Subscribe(IObserver<ProjectResult> observer)
		{
			return _pipeline.Subscribe(observer);
		}

		public void Subscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler)
		{
			_pipeline.Subscribe(handler);
		}

		public IObservable<int> SubscriberCount()
		{
			return _pipeline.SubscriberCount();
		}

		public IDisposable Suspend()
		{
			return _pipeline.Suspend();
		}

		public void Unsubscribe<TData>(IResultBackgroundHandler<ProjectResult, TData> handler)
		{
			_pipeline.Unsubscribe(handler);
		}
	}
}
