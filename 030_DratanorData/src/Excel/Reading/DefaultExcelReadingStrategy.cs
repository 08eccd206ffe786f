/*
 * Provides a stateless default Excel reading strategy, exposed as one shared instance through
 * Default.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Excel.Reading;

public sealed class DefaultExcelReadingStrategy : IExcelReadingStrategy
{
    private static readonly DefaultExcelReadingStrategy s_default = new();

    public static DefaultExcelReadingStrategy Default => s_default;

    public bool Equals(IExcelReadingStrategy? other)
    {
        if (ReferenceEquals(other, this))
        {
            return true;
        }

        // Every DefaultExcelReadingStrategy counts as equal, since the type carries no state; a
        // separately created instance, such as a deserialized one, still matches Default.
        return other is not null && other is DefaultExcelReadingStrategy;
    }

    public override bool Equals(object? obj)
    {
        return obj is IExcelReadingStrategy other && Equals(other);
    }

    public override int GetHashCode()
    {
        // A constant hash fits the type-only equality above.
        return -458433134;
    }

    public class Serializer : CompositeSerializer<DefaultExcelReadingStrategy>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
        }
    }
}
