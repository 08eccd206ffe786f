/*
 * Creates a filter's default instance by reading its static Default property through reflection.
 */
namespace Dratanor.Oak.Core.Filtering
{
    public static class FilterFactory
    {
        public static TFilter CreateDefault<TFilter>()
            where TFilter : IFilter
            => (TFilter)typeof(TFilter).GetProperty("Default").GetValue(null, null);
    }
}
