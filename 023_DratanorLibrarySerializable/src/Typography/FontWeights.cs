/*
 * Named font weights; Normal and Regular share the number 400.
 */
namespace Dratanor.Library.Serializable.Typography;

public static class FontWeights
{
    public static FontWeight Normal => new(400);

    public static FontWeight Regular => new(400);

    public static FontWeight Bold => new(700);
}
