/*
 * Carries the replacement page object for a change; the constructor throws ArgumentNullException
 * on null.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public class ChangePageObjectHistoryCommand
	{
		public ChangePageObjectHistoryCommand(IPageObject pageObject)
		{
			PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
		}

		public IPageObject PageObject { get; }
	}
}
