/*
 * Moves one page object to a given position definition. The handler runs a project visitor that
 * compares each visited page object's key with the command's key. Only the match is replaced with
 * a copy carrying the new position, and all other page objects are returned as they are.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Processes;
using Dratanor.Analytics;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class SetPositionCommand
	{
		public SetPositionCommand(PageObjectKey pageObjectKey, IPositionDefinition position)
		{
			// A null position is rejected at construction, so the visitor never applies a missing
			// position.
			Position = position ?? throw new ArgumentNullException(nameof(position));
			PageObjectKey = pageObjectKey;
		}

		public PageObjectKey PageObjectKey { get; }

		public IPositionDefinition Position { get; }
	}

	[TrackMetric("c41637c6-72bd-4bb7-a126-8ff232783922")]
	[VisualizeProgress]
	public sealed class SetPositionCommandHandler : ICommandHandler<SetPositionCommand, ICommandContext>
	{
		public void Execute(SetPositionCommand command, ICommandContext ctx)
		{
			ctx.Run(new Process(command.PageObjectKey, command.Position));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly PageObjectKey _pageObjectKey;

			private readonly IPositionDefinition _position;

			public Process(PageObjectKey pageObjectKey, IPositionDefinition position)
			{
				_pageObjectKey = pageObjectKey;
				_position = position;
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObjectKey)
				{
					return pageObject;
				}

				// The match is returned with the new position and without calling the base visit,
				// so nothing inside it is visited.
				return pageObject.WithPosition(_position);
			}
		}
	}
}
