/*
 * Creates cultures by name without user overrides. The second overload returns the given fallback
 * when the name is not a known culture.
 */
using System.Globalization;

namespace Dratanor.Data.Localization;

public static class CultureInfoProvider
{
    public static CultureInfo Get(string locale) => new CultureInfo(locale, false);
    public static CultureInfo Get(string locale, CultureInfo fallback)
    {
        try
        {
            return Get(locale);
        }
        catch (CultureNotFoundException)
        {
            return fallback;
        }
    }
}
