/*
 * Exchanges the positions of two page objects. The object whose key matches A receives the
 * position held by the B instance given to the command, not the one found in the project, and the
 * reverse happens for B. Every other page object is returned unchanged.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class SwapPositionCommand
	{
		public SwapPositionCommand(IPageObject a, IPageObject b)
		{
			A = a ?? throw new ArgumentNullException(nameof(a));
			B = b ?? throw new ArgumentNullException(nameof(b));
		}

		public IPageObject A { get; }

		public IPageObject B { get; }
	}

	[TrackMetric("e197834a-2f0b-4ba8-a037-95ff50cf59a2")]
	[VisualizeProgress]
	public sealed class SwapPositionCommandHandler : ICommandHandler<SwapPositionCommand, ICommandContext>
	{
		public void Execute(SwapPositionCommand command, ICommandContext ctx)
		{
			ctx.Run(new Process(command.A, command.B));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly IPageObject _a;

			private readonly IPageObject _b;

			public Process(IPageObject a, IPageObject b)
			{
				_a = a;
				_b = b;
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				// A is checked first, so if both objects share one key, that object takes B's
				// position and the second branch is never reached.
				if (pageObject.Key == _a.Key)
				{
					return pageObject.WithPosition(_b.Position);
				}

				if (pageObject.Key == _b.Key)
				{
					return pageObject.WithPosition(_a.Position);
				}

				return pageObject;
			}
		}
	}
}
