using Dratanor.Serialization.Composites;

namespace Dratanor.Data.NumberFormatting;

/// <summary>
/// A digit placeholder of a value mask; where the value has no significant digit it writes its
/// fallback: '0' for <see cref="Zero"/>, a space for <see cref="QuestionMark"/>, nothing ('\0')
/// for <see cref="Hash"/>.
/// </summary>
public sealed class NumberPlaceholder : IValueMaskPlaceholder
{
    public static readonly NumberPlaceholder Zero = new('0');
    public static readonly NumberPlaceholder Hash = new('\0');
    public static readonly NumberPlaceholder QuestionMark = new(' ');

    private NumberPlaceholder(char fallbackValue) => FallbackValue = fallbackValue;

    public char FallbackValue { get; }

    public sealed class Serializer : CompositeSerializer<NumberPlaceholder>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<char>(0, nameof(FallbackValue), InitMode.Manual);
        }

        protected override NumberPlaceholder ConstructType(IMessage message) =>
            message.GetMemberValue<char>(0) switch
            {
                '0' => Zero,
                ' ' => QuestionMark,
                _ => Hash,
            };
    }
}
