/*
 * Immutable request holding the keys of the page objects to delete. Null throws
 * ArgumentNullException, and the sequence is stored without being enumerated.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
	public sealed class DeletePageObjectsHistoryCommand
	{
		public DeletePageObjectsHistoryCommand(IEnumerable<PageObjectKey> pageObjects)
		{
			PageObjects = pageObjects ?? throw new ArgumentNullException(nameof(pageObjects));
		}

		public IEnumerable<PageObjectKey> PageObjects { get; }
	}
}
