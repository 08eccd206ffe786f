/*
 * An intermediate document result pairs a document with its page results, in order. Data equality
 * compares the document and then the pages in sequence. Lookup by page key is a linear scan.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Document intermediary result contains document (no states/anything else) and ordered collection
/// of document page results
/// </summary>
public sealed class DocumentIntermediaryResult(Document document, FunctionalList<PageIntermediaryResult> pages) :
	IDataEquatable<DocumentIntermediaryResult>
{
	public Document Document { get; } = document ?? throw new ArgumentNullException(nameof(document));
	public FunctionalList<PageIntermediaryResult> Pages { get; } = pages ?? throw new ArgumentNullException(nameof(pages));
	
	public bool IsDataEqual(DocumentIntermediaryResult? other)
	{
		if (ReferenceEquals(this, other))
			return true;

		if (other is null)
			return false;
		
		// Pages are compared as an ordered sequence, so the same pages in a different order make
		// the two results unequal.
		return other.Document.IsDataEqual(Document) && other.Pages.IsSequenceDataEqual(Pages);
	}
	
	/// <summary>
	/// Returns the first page whose key matches. NotNullWhen tells callers that the page is
	/// non-null whenever the method returns true.
	/// </summary>
	public bool TryGetPage(PageKey key, [NotNullWhen(true)] out PageIntermediaryResult? page)
	{
		foreach (PageIntermediaryResult p in Pages)
		{
			if (p.Page.Key == key)
			{
				page = p;
				return true;
			}
		}

		page = null;
		// No match, including an empty page list, leaves page null and returns false.
		return false;
	}
}
