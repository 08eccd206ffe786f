/*
 * Pairs one page object with the selection services associated with it.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.SelectionSystem;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Selections.SelectionServiceManagers
{
	public interface ISelectionServiceManager
	{
		IPageObject PageObject { get; }

		IEnumerable<ISelectionService> SelectionServices { get; }
	}
}
