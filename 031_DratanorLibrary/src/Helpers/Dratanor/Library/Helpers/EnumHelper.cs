/*
 * Pairs each value of an enum with its GetDescription text, dropping values for which GetObsolete
 * is true when SkipObsolete is passed; the result is built lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Library.Extensions;
namespace Dratanor.Library.Helpers.Dratanor.Library.Helpers;
public static class EnumHelper
{
    public static IEnumerable<(TEnum Value, string Description)> GetValues<TEnum>(EnumDisplayOptions displayOptions)
    where TEnum : struct
    {
        // The struct constraint admits any value type, so this check rejects non-enums, throwing
        // when the method is called.
        if (!typeof(TEnum).IsEnum)
        {
            throw new ArgumentException($"{nameof(TEnum)} must be an Enum");
        }

        var values = Enum.GetValues(typeof(TEnum)).OfType<Enum>();
        if (displayOptions == EnumDisplayOptions.SkipObsolete)
        {
            values = values.Where(x => !x.GetObsolete());
        }

        // Each boxed Enum is cast through object to unbox it as TEnum.
        return values.Select(x => ((TEnum)(object)x, x.GetDescription()));
    }
}
