/*
 * The final document result: a document with its ordered page results, data equality and lookup of
 * pages by key. GetPage is a throwing wrapper around TryGetPage.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

public sealed class DocumentResult(Document document, FunctionalList<PageResult> pages) :
	IDataEquatable<DocumentResult>
{
	public Document Document { get; } = document ?? throw new ArgumentNullException(nameof(document));
	public FunctionalList<PageResult> Pages { get; } = pages ?? throw new ArgumentNullException(nameof(pages));
	
	public PageResult GetPage(PageKey key)
	{
		if (!TryGetPage(key, out PageResult? page))
			throw new InvalidOperationException($"Page with key {key} not found");

		return page;
	}

	public bool IsDataEqual(DocumentResult? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		if (other is null)
			return false;
		
		// The document must be data-equal, and the pages must match one-for-one in order.
		return other.Document.IsDataEqual(Document) && other.Pages.IsSequenceDataEqual(Pages);
	}
	
	public bool TryGetPage(PageKey key, [NotNullWhen(true)] out PageResult? page)
	{
		// The scan is linear over all pages and stops at the first page with a matching key.
		foreach (PageResult p in Pages)
		{
			if (p.Page.Key == key)
			{
				page = p;
				return true;
			}
		}

		page = null;
		return false;
	}
}
