using System.Collections.Immutable;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// A number format section as stored before composite number formats: its Excel entities, scale
/// and separators. Read only to migrate such data into a <see cref="CompositeNumberFormat"/>.
/// </summary>
public sealed class NumberFormat
{
    public NumberFormat(ImmutableArray<FormattingEntity> entities, int scale, string? groupSeparator, string decimalSeparator)
    {
        Entities = entities;
        Scale = scale;
        GroupSeparator = groupSeparator;
        DecimalSeparator = decimalSeparator;
    }

    public ImmutableArray<FormattingEntity> Entities { get; }

    public int Scale { get; }

    public string? GroupSeparator { get; }

    public string DecimalSeparator { get; }

    public sealed class Serializer : CompositeSerializer<NumberFormat>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableArray<FormattingEntity>>(0, nameof(Entities));
            RegisterMember<int>(1, nameof(Scale));
            RegisterMember<string>(2, nameof(GroupSeparator));
            RegisterMember<string>(3, nameof(DecimalSeparator));
        }
    }
}
