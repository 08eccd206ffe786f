/*
 * Named font styles; each access builds a new, equal value.
 */
namespace Dratanor.Library.Serializable.Typography;

public static class FontStyles
{
    public static FontStyle Normal => new(0);

    public static FontStyle Oblique => new(1);

    public static FontStyle Italic => new(2);
}
