using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Oak.Core.Behavior.Processes
{
	/// <summary>
	/// Sets the structure of a specified page object.
	/// </summary>
	public class SetPageObjectStructureProcess : ProjectVisitorProcess
	{
		/// <summary>
		/// The page object key.
		/// </summary>
		private readonly PageObjectKey _pageObjectKey;

		/// <summary>
		/// The structure.
		/// </summary>
		private readonly ITableStructure _structure;

		/// <summary>
		/// Initializes a new instance of the <see cref="SetPageObjectStructureProcess"/> class.
		/// </summary>
		/// <param name="pageObjectKey">
		/// The page object key.
		/// </param>
		/// <param name="structure">
		/// The structure.
		/// </param>
		public SetPageObjectStructureProcess(PageObjectKey pageObjectKey, ITableStructure structure)
		{
			_pageObjectKey = pageObjectKey;
			_structure = structure;
		}

		/// <summary>
		/// Visits a page object.
		/// </summary>
		/// <param name="pageObject">
		/// The page object.
		/// </param>
		/// <returns>
		/// A page object.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		/// Thrown when the matching page object is not a table object.
		/// </exception>
		protected override IPageObject VisitPageObject(IPageObject pageObject)
		{
			if (pageObject.Key != _pageObjectKey)
			{
				return pageObject;
			}

			// Only tables have a structure that can be set, so a matching key on any other kind of
			// object is an error, not a skip.
			if (!(pageObject is TableObject tableObject))
			{
				throw new InvalidOperationException();
			}

			return tableObject.WithStructure(_structure);
		}
	}
}
