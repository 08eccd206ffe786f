/*
 * Extension method that finds the utility hub for one page through a document utility hub's page
 * utilities.
 */
using System;

namespace Dratanor.Oak.Core.DocumentManagers
{
	public static class DocumentUtilityHubExtensions
	{
		/// <summary>
		///     Returns the utility hub matching the specified page.
		/// </summary>
		public static PageUtilityHub GetUtilities(this DocumentUtilityHub documentUtilities,
			DocumentModel.Page page)
		{
			// The page is checked before the hub, so when both are null the exception names the
			// page.
			if (page == null)
			{
				throw new ArgumentNullException(nameof(page));
			}
			if (documentUtilities == null)
			{
				throw new ArgumentNullException(nameof(documentUtilities));
			}

			return documentUtilities.PageUtilities.GetUtilityHub(page);
		}
	}
}
