using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.DocumentModel;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Represents an intermediate page result.
/// </summary>
public sealed class PageResult : IDataEquatable<PageResult>
{
    /// <summary>
    /// Constructs a new instance of the <see cref="PageResult"/> class.
    /// </summary>  
    /// <param name="page">The page.</param>
    /// <param name="objects">The results for the objects.</param>
    /// <param name="renderResult">The render result.</param>
    public PageResult(
        Page page,
        FunctionalList<IPageObjectResult> objects,
        IRenderResult renderResult)
    {
        // Page and Objects are rejected when null, but RenderResult is stored as given, so every
        // caller of RenderResult must cope with whatever was passed.
        Page = page ?? throw new ArgumentNullException(nameof(page));
        Objects = objects ?? throw new ArgumentNullException(nameof(objects));
        RenderResult = renderResult;
    }

    /// <summary>
    /// Gets the results for all the objects.
    /// </summary>
    public FunctionalList<IPageObjectResult> Objects { get; }

    /// <summary>
    /// Gets the page.
    /// </summary>
    public Page Page { get; }

    /// <summary>
    /// Gets the render result.
    /// </summary>
    public IRenderResult RenderResult { get; }

    /// <inheritdoc />
    public bool IsDataEqual(PageResult other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is null)
            return false;

        if (!other.Page.Equals(Page))
            return false;

        // Objects are compared pairwise by data, so the same results in a different order make the
        // page results unequal.
        if (!other.Objects.IsSequenceDataEqual(Objects))
            return false;

        // The render output is compared only through its artifact hash code, so two distinct
        // render results with equal hashes count as data-equal.
        var hashCode = other.RenderResult.GetArtifactHashCode();
        var myHashCode = RenderResult.GetArtifactHashCode();
        return hashCode == myHashCode;
    }

    /// <summary>
    /// Tries to retrieve a page object
    /// </summary>
    /// <param name="key">The key of the object</param>
    /// <param name="pageObject">The resulting page object if found, <c>null</c> if not.</param>
    public bool TryGetPageObject(PageObjectKey key, [NotNullWhen(true)] out IPageObjectResult? pageObject)
    {
        // We could do some kind of tricks with a 'PageObjectKey:PageObjectResult'-map, but at this point
        // the performance loss is not that big.
        foreach (var obj in Objects)
        {
            // A linear scan that returns the first object with a matching key; if several objects
            // share a key, the later ones are never found.
            if (obj.PageObject.Key != key)
                continue;

            pageObject = obj;
            return true;
        }

        // On a miss the out value is null, matching the NotNullWhen(true) contract.
        pageObject = default;
        return false;
    }
}
