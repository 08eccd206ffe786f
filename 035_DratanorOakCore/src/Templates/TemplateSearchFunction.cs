/*
 * Case-insensitive keyword search over template display name and author. A blank search matches
 * everything. Otherwise the term is lowercased, trimmed and split on space, comma, semicolon and
 * slash, and every keyword must appear in the name or the author. For example, "chart;blue"
 * matches the display name "Blue Chart". Pointers without BasicTemplateMetaData never match a
 * non-blank search.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class TemplateSearchFunction : ITemplateSearchFunction
{
    public Func<ITemplatePointer, bool> BuildFilter(string search)
    {
        return template => IsMatch(template, search);
    }

    public bool IsMatch(ITemplatePointer template, string search)
    {
        if (string.IsNullOrWhiteSpace(search))
        {
            return true;
        }

        // Trimming happens only after the blank check, and removing empty entries when splitting
        // absorbs repeated separators such as "a,,b".
        search = search.ToLowerInvariant().Trim();
        return IsMatchCore(template, search);
    }

    private bool IsMatchCore(ITemplatePointer templatePointer, string search)
    {
        if (templatePointer is not IMetaDataTemplatePointer metaDataTemplatePointer)
        {
            return false;
        }

        if (metaDataTemplatePointer.MetaData is not BasicTemplateMetaData metaData)
        {
            return false;
        }

        string displayName = metaData.DisplayName.ToLowerInvariant();
        string creator = metaData.Author.ToLowerInvariant();
        string[] splitSearch = search.Split(s_searchSplitCharacters, StringSplitOptions.RemoveEmptyEntries);
        // One keyword found in neither field rejects the template.
        foreach (string searchKeyword in splitSearch)
        {
            if (displayName.Contains(searchKeyword) || creator.Contains(searchKeyword))
            {
                continue;
            }
            return false;
        }

        return true;
    }

    private static char[] s_searchSplitCharacters = { ' ', ',', ';', '/' };
}
