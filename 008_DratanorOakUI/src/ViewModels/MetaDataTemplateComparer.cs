using Dratanor.Oak.Core.Templates;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.ViewModels;

public sealed class MetaDataTemplateComparer : IComparer<TemplateVM>
{
    public int Compare(TemplateVM x, TemplateVM y)
    {
        // Templates without BasicTemplateMetaData sort after those that have it. When both lack
        // it, they compare as equal.
        if (x.MetaData is not BasicTemplateMetaData xMetaData)
            return y.MetaData is BasicTemplateMetaData ? 1 : 0;

        if (y.MetaData is not BasicTemplateMetaData yMetaData)
            return -1;

        // The display-name order ignores case and culture, so "alpha" and "Alpha" compare as
        // equal.
        return System.StringComparer.InvariantCultureIgnoreCase.Compare(xMetaData.DisplayName, yMetaData.DisplayName);
    }
}
