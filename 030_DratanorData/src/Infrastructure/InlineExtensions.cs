/*
 * Runs a style transformation on an inline's current style and returns the inline rebuilt through
 * WithTextStyle.
 */
using Dratanor.Foundation;

namespace Dratanor.Data.Infrastructure;

public static class InlineExtensions
{
    public static IInline TransformStyle(this IInline source, Func<TextStyle, TextStyle> transformation)
    {
        return transformation.Invoke(source.TextStyle).Pipe(source.WithTextStyle);
    }
}
