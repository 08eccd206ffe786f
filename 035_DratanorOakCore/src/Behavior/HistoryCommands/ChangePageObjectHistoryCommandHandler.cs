/*
 * Replaces a page object by key. The visitor returns the command's object wherever a visited page
 * object's key matches it, and returns every other page object as it was. In neither case does it
 * call the base visitor, so children are not visited.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public class ChangePageObjectHistoryCommandHandler : IHistoryCommandHandler<ChangePageObjectHistoryCommand>
	{
		public void Execute(ChangePageObjectHistoryCommand command, IHistoryCommandContext ctx)
		{
			ctx.Run(new Process(command.PageObject));
		}

		private class Process : ProjectVisitorProcess
		{
			private readonly IPageObject _pageObject;

			public Process(IPageObject pageObject)
			{
				_pageObject = pageObject;
			}

			protected override IPageObject VisitPageObject(IPageObject pageObject)
			{
				if (pageObject.Key != _pageObject.Key)
				{
					return pageObject;
				}

				return _pageObject;
			}
		}
	}
}
