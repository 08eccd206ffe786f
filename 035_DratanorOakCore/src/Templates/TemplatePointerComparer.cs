/*
 * Orders template pointers by the sort mode named in the filter, then by key, so pointers with
 * equal sort values still get a definite order. Names and update times come from pointer metadata.
 * Pointers without metadata fall back to an empty name or the earliest possible date, so they
 * group at one end.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Templates;

public class TemplatePointerComparer(TemplateFilter filter) : IComparer<ITemplatePointer>
{
    private readonly TemplateFilter _filter = filter;

    private int SortingFunctionCompare(ITemplatePointer x, ITemplatePointer y)
    {
        switch (_filter.SortingFunction)
        {
            case TemplateSortingFunction.NameAscending:
                var orderComparison = GetOrderName(x).CompareTo(GetOrderName(y));
                if (orderComparison != 0)
                {
                    return orderComparison;
                }
                break;

            case TemplateSortingFunction.UpdatedAscending:
                var orderUpdatedAscComparison = GetOrderUpdatedAt(x).CompareTo(GetOrderUpdatedAt(y));
                if (orderUpdatedAscComparison != 0)
                {
                    return orderUpdatedAscComparison;
                }

                break;

            case TemplateSortingFunction.UpdatedDescending:
                // The operands are swapped relative to the ascending case, so a pointer updated
                // later compares as smaller and comes first.
                var orderUpdatedDescComparison = GetOrderUpdatedAt(y).CompareTo(GetOrderUpdatedAt(x));
                if (orderUpdatedDescComparison != 0)
                {
                    return orderUpdatedDescComparison;
                }

                break;
        }

        // Ties, and any sort mode not listed above, report equality so that Compare falls through
        // to the key comparison.
        return 0;
    }

    public int Compare(ITemplatePointer? x, ITemplatePointer? y)
    {
        if (x is null && y is null)
        {
            return 0;
        }
        // A null pointer sorts before any non-null pointer.
        if (x is null)
        {
            return -1;
        }
        if (y is null)
        {
            return 1;
        }

        var c = SortingFunctionCompare(x, y);
        if (c != 0)
        {
            return c;
        }

        // The key is the final tie-breaker, so only pointers with equal keys compare as equal.
        return x.Key.CompareTo(y.Key);
    }

    public string GetOrderName(ITemplatePointer templatePointer)
    {
        if (templatePointer is IMetaDataTemplatePointer metaDataTemplatePointer)
        {
            return metaDataTemplatePointer.MetaData.GetOrderName();
        }
        // An empty name sorts before any non-empty name under string.CompareTo.
        return string.Empty;
    }

    public DateTime GetOrderUpdatedAt(ITemplatePointer templatePointer)
    {
        if (templatePointer is IMetaDataTemplatePointer metaDataTemplatePointer)
        {
            return metaDataTemplatePointer.MetaData.GetOrderUpdatedAt();
        }
        // DateTime.MinValue puts pointers without metadata first when ascending and last when
        // descending.
        return DateTime.MinValue;
    }
}
