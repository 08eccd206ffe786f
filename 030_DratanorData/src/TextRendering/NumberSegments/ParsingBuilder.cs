/*
 * Collects the parsed segments of one number pattern in order, while recording what they imply:
 * the value kind, decimal and group separators, repeated characters, fractions and a Scale. Group
 * separators and scale indicators change only this state and are never stored. Percent indicators
 * are stored as a literal '%' character. Segments is an immutable list, so a list read earlier is
 * not changed by later AddSegment calls.
 */
using System.Collections.Immutable;

namespace Dratanor.Data.TextRendering.NumberSegments;

public sealed class ParsingBuilder : IParsingState
{
    // It's fine to keep this here, since this is not part of the rendering model, and doesn't
    // need to be publicly exposed, particularly since it needs stateful operations.
    private static readonly TextSegment.CharacterResult s_percentCharacterSegment = new('%', true, false);

    private ImmutableList<INumberParsingSegment> _segments = ImmutableList<INumberParsingSegment>.Empty;

    private ValuePlaceholderKind _valueKind;

    public ParsingBuilder(int groupSize)
    {
        GroupSize = groupSize;
    }

    public int GroupSize { get; }

    public bool HasDecimalSeparator { get; private set; }

    public bool HasGroupSeparator { get; private set; }

    public bool HasRepeatedCharacter { get; private set; }

    public bool IsFraction { get; private set; }

    public int Scale { get; private set; }

    public ImmutableList<INumberParsingSegment> Segments => _segments;

    public ValuePlaceholderKind ValueKind
    {
        get => _valueKind;
        private set
        {
            // A kind may be set once from None and then set again to the same value, but switching
            // throws: "general" followed by a '0' placeholder tries to move from General to
            // Pattern and fails.
            if (_valueKind is not ValuePlaceholderKind.None && _valueKind != value)
            {
                throw new InvalidOperationException($"Value kind has already been set to '{_valueKind}' and cannot be changed to '{value}'");
            }

            _valueKind = value;
        }
    }

    public void AddSegment(INumberParsingSegment segment)
    {
        switch (segment)
        {
            case TextSegment.CharacterResult { IsRepeated: true }:
                HasRepeatedCharacter = true;
                break;

            case ValueSegment.DecimalSeparator:
                ValueKind = ValuePlaceholderKind.Pattern;
                HasDecimalSeparator = true;
                break;

            case PercentSegment.PercentIndicator:
                // Each '%' adds 2 to Scale, so "0%%" gives 4. A percent after a General
                // placeholder adds nothing, and a General placeholder also clears any earlier
                // percent scale.
                if (_valueKind is not ValuePlaceholderKind.General)
                {
                    Scale += 2;
                }

                segment = s_percentCharacterSegment;
                break;

            case FractionSegment.FractionSeparator:
                ValueKind = ValuePlaceholderKind.Pattern;
                IsFraction = true;
                break;

            case GeneralSegment.GeneralValuePlaceholder:
                ValueKind = ValuePlaceholderKind.General;
                Scale = 0;
                break;

            case ValueSegment.ValuePlaceholder:
                ValueKind = ValuePlaceholderKind.Pattern;
                break;

            case ValueSegment.GroupSeparator:
                ValueKind = ValuePlaceholderKind.Pattern;
                HasGroupSeparator = true;
                // Returning here skips the final Add, so the separator only sets
                // HasGroupSeparator.
                return;

            case ValueSegment.ScaleIndicator s:
                ValueKind = ValuePlaceholderKind.Pattern;
                // Offsets from several indicators add up, and the indicator itself is not kept as
                // a segment.
                Scale += s.Offset;
                return;
        }

        _segments = _segments.Add(segment);
    }
}
