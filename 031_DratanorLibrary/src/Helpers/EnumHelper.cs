/*
 * Lists an enum's declared values. With SkipObsolete, the options overload drops values whose
 * GetObsolete is true, then pairs each with its GetDescription text. The query runs only when
 * enumerated.
 */
using Dratanor.Library.Extensions;

namespace Dratanor.Library.Helpers;

public static class EnumHelper
{
    public static IEnumerable<(TEnum Value, string DisplayText)> GetValues<TEnum>(EnumDisplayOptions displayOptions) where TEnum : struct, Enum
    {
        IEnumerable<TEnum> query = Enum.GetValues<TEnum>().AsEnumerable();

        if (displayOptions == EnumDisplayOptions.SkipObsolete)
        {
            query = query.Where(x => !x.GetObsolete());
        }

        return query.Select(x => (x, x.GetDescription()));
    }

    public static IEnumerable<TEnum> GetValues<TEnum>() where TEnum : struct, Enum
    {
        return Enum.GetValues<TEnum>().AsEnumerable();
    }
}
