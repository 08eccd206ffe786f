/*
 * Turns short user text such as "$1,234.50", "(12)" or "45 %" into a Number that holds both the
 * parsed double and a CompositeNumberFormat that reproduces the layout of the input. The public
 * TryParse first runs AnalyzePattern to decide whether the text is a currency, a percentage or a
 * plain number, and that choice fixes which culture separators are used for the rest of the parse.
 * The private TryParse then walks the text once. At each position it classifies the character and
 * hands it to one NumberBuilder push method, which advances the shared index and records digits,
 * sign flags and format segments. After the walk, IsValidNumber checks the collected state, and
 * ToNumber computes the value and builds the format from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Text;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Data.Parsing;

public static class NumberParser
{
    /// <summary>
    /// Each thread gets its own dictionary, so GetNormalizedCurrencySymbol can read and insert
    /// without locking. The field starts null on every thread, which is why the property below
    /// creates it lazily rather than through a field initializer.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<string, string>? ts_normalizedSymbolCache;

    /// <summary>
    /// Creates the calling thread's dictionary on first access; keys are raw culture currency
    /// symbols and values are their FormKD form.
    /// </summary>
    internal static Dictionary<string, string> NormalizedSymbolCache => ts_normalizedSymbolCache ??= new Dictionary<string, string>();

    /// <summary>
    /// Rejects null, empty or whitespace-only text, and anything longer than 30 characters, before
    /// any analysis. On every failure path number is reset to default.
    /// </summary>
    public static bool TryParse(
        string text,
        CultureInfo cultureInfo,
        out Number number)
    {
        // With this false, GetCurrencySymbol returns the culture's CurrencySymbol unchanged, both
        // for the analysis and for the builder created later.
        const bool useNormalization = false;

        if (!string.IsNullOrWhiteSpace(text) && text.Length <= 30)
        {
            ReadOnlySpan<char> pattern = text.AsSpan();
            // The kind is decided before parsing because it picks which decimal and group
            // separators the builder compares against; under en-US, "$1,234.50" yields Currency
            // and so uses CurrencyDecimalSeparator and CurrencyGroupSeparator.
            NumberParsingKind parsingKind = NumberBuilder.AnalyzePattern(pattern, cultureInfo, useNormalization);

            if (TryParse(pattern, cultureInfo, parsingKind, useNormalization, out number))
            {
                return true;
            }
        }

        number = default;
        return false;
    }

    public static bool TryParse(
        string text,
        out Number number)
    {
        // Uses the thread's current culture, so the same text can parse differently depending on
        // the thread that runs it.
        return TryParse(text, CultureInfo.CurrentCulture, out number);
    }

    /// <summary>
    /// Drives the builder over the span, with index as a cursor that each Push or Consume method
    /// advances past what it accepted. The Is checks are tried in a fixed order and only the first
    /// match gets a chance; if its push refuses, or nothing matches, the whole parse fails instead
    /// of trying another reading.
    /// </summary>
    private static bool TryParse(
        ReadOnlySpan<char> pattern,
        CultureInfo cultureInfo,
        NumberParsingKind parsingKind,
        bool useNormalization,
        out Number number)
    {
        if (!pattern.IsEmpty)
        {
            var parser = new NumberBuilder(cultureInfo, parsingKind, useNormalization);

            int index = 0;

            while (index < pattern.Length)
            {
                // Digits and the decimal separator are recognized only while CanPushDigit holds,
                // so a digit after any segment that follows the value falls through every branch
                // and fails; "5 5" stops at the second 5.
                if (parser.IsValue(pattern, index))
                {
                    if (parser.TryPushValue(pattern, ref index))
                    {
                        continue;
                    }
                }
                else if (parser.IsValidWhitespace(pattern, index))
                {
                    // Whitespace acting as a group separator between digits is already consumed by
                    // TryPushValue, so this branch sees whitespace before or after the value.
                    if (parser.TryPushWhitespace(pattern, ref index))
                    {
                        continue;
                    }
                }
                else if (parser.IsNegativeCharacter(pattern, index))
                {
                    if (parser.TryPushNegativeCharacter(pattern, ref index))
                    {
                        continue;
                    }
                }
                else if (parser.IsPositiveCharacter(pattern, index))
                {
                    // A plus sign is consumed without adding a segment, so it leaves no trace in
                    // the generated format.
                    if (parser.TryConsumePositiveCharacter(pattern, ref index))
                    {
                        continue;
                    }
                }
                else if (parser.IsCurrencySymbol(pattern, index))
                {
                    if (parser.TryPushCurrencySymbol(pattern, ref index))
                    {
                        continue;
                    }
                }
                else if (parser.IsPercentageSymbol(pattern, index))
                {
                    if (parser.TryPushPercentageSymbol(pattern, ref index))
                    {
                        continue;
                    }
                }

                // Reached when no check matched, or when the matching push refused.
                number = default;
                return false;
            }

            // Sign pairing and the currency/percent exclusion are checked only after the whole
            // text is read, because an opening parenthesis stays legal until the end shows no
            // closing one.
            if (parser.IsValidNumber())
            {
                number = parser.ToNumber();
                return true;
            }
        }

        number = default;
        return false;
    }
     
    private sealed class NumberBuilder
    {
        /// <summary>
        /// Characters accepted between parts of the number, and treated as interchangeable when the
        /// culture's group separator is itself one of them. Tabs and line breaks are not in the
        /// set, so they make the parse fail.
        /// </summary>
        private static readonly ReadOnlyMemory<char> s_allowedWhiteSpace =
            new char[]
            {
                ' ',      // space
                '\u00A0', // NBSP
                '\u202F', // narrow NBSP
                '\u2009', // thin space
                '\u2007', // figure space
                '\u2008', // punctuation space
                '\u205F', // medium mathematical space
                '\u3000', // Unicode ideographic space
            };

        /// <summary>
        /// Scans left to right and returns at the first position holding either the culture's
        /// percent symbol or a case-insensitive match of its currency symbol, testing percent first
        /// at each position; text with neither is a plain Number. Only the culture's percent symbol
        /// is looked for here, so a literal '%' under a culture with a different single-character
        /// symbol still parses as a percentage later, but with the Number separators.
        /// </summary>
        public static NumberParsingKind AnalyzePattern(
            ReadOnlySpan<char> pattern,
            CultureInfo cultureInfo,
            bool useNormalization)
        {
            char percentSymbol = GetPercentageSymbol(cultureInfo.NumberFormat);
            ReadOnlySpan<char> currencySymbol = GetCurrencySymbol(cultureInfo, useNormalization);

            for (int i = 0; i < pattern.Length; ++i)
            {
                if (pattern[i] == percentSymbol)
                {
                    return NumberParsingKind.Percentage;
                }

                if (IsMatchingSymbol(pattern, i, currencySymbol, cultureInfo))
                {
                    return NumberParsingKind.Currency;
                }
            }

            return NumberParsingKind.Number;
        }

        /// <summary>
        /// _digits holds digit values in input order with all separators stripped; _segments holds
        /// the non-digit parts (signs, whitespace, currency, percent) in input order, without the
        /// value itself.
        /// </summary>
        private readonly List<int> _digits = new List<int>();
        private readonly List<INumberFormatSegment> _segments = new List<INumberFormatSegment>();

        /// <summary>
        /// _decimalSeparator is the number of digits read before the decimal separator, or -1 if
        /// there was none. _valueMaskPosition is the number of segments present when the digits
        /// started, which is where the value segment is later inserted, and is -1 until then.
        /// </summary>
        private int _decimalSeparator = -1;
        private int _valueMaskPosition = -1;

        public NumberBuilder(
            CultureInfo cultureInfo,
            NumberParsingKind parsingKind,
            bool useNormalization)
        {
            _cultureInfo = cultureInfo;
            _parsingKind = parsingKind;
            _useNormalization = useNormalization;
        }

        public bool HasDecimalSeperator => _decimalSeparator != -1;
        public bool HasDigits => _digits.Count > 0;
        public bool HasGroupSeparator { get; private set; } = false;
        public bool HasNegativeHyphen { get; private set; } = false;
        public bool HasNegativeParenthesisEnd { get; private set; } = false;
        public bool HasNegativeParenthesisStart { get; private set; } = false;
        public bool HasPositivePlus { get; private set; } = false;
        public bool IsCurrency { get; private set; } = false;
        /// <summary>
        /// Any single sign flag makes the number negative here; whether the combination of flags is
        /// legal is left to IsValidNumber.
        /// </summary>
        public bool IsNegative => HasNegativeHyphen || HasNegativeParenthesisStart || HasNegativeParenthesisEnd;
        public bool IsPercentage { get; private set; } = false;

        private readonly CultureInfo _cultureInfo;
        private readonly NumberParsingKind _parsingKind;
        private readonly bool _useNormalization;

        /// <summary>
        /// Builds the double by giving each digit a power of ten, starting from the exponent of the
        /// first digit. For "12.34" the separator index is 2, so shift starts at 1 and the sum is
        /// 1·10 + 2·1 + 3·0.1 + 4·0.01 = 12.34. For "50%" shift starts at 1 − 2 = −1, giving 5·0.1
        /// + 0·0.01 = 0.5.
        /// </summary>
        private double CalculateValue()
        {
            int shift;

            if (_decimalSeparator == -1)
            {
                shift = _digits.Count - 1;
            }
            else
            {
                // For ".5", _decimalSeparator is 0, so shift starts at −1 and the first digit
                // lands in the tenths place.
                shift = _decimalSeparator - 1;
            }

            if (IsPercentage)
            {
                // Lowering every exponent by two divides by 100, turning a percentage as written
                // into its fraction.
                shift -= 2;
            }

            double value = 0.0;

            for (int index = 0; index < _digits.Count; ++index)
            {
                var digit = _digits[index];
                value += digit * Math.Pow(10, shift);
                shift -= 1;
            }

            if (IsNegative)
            {
                return -value;
            }

            return value;
        }

        /// <summary>
        /// Rebuilds the segment order around the value: the segments recorded before the digits
        /// started, then a value segment holding the mask, then the rest. For the positive section
        /// the parenthesis and hyphen text segments are dropped. For "(5)" the negative section is
        /// "(", value, ")" while the positive section is only the value.
        /// </summary>
        private ImmutableArray<INumberFormatSegment> CreateSegments(ImmutableArray<IValueMaskPlaceholder> valueMask, bool isPositive)
        {
            ImmutableArray<INumberFormatSegment>.Builder builder
                = ImmutableArray.CreateBuilder<INumberFormatSegment>(_segments.Count + 1);

            int index = 0;

            while (index < _segments.Count && index < _valueMaskPosition)
            {
                INumberFormatSegment segment = _segments[index++];

                if (isPositive == false || IsValidPositiveSegment(segment))
                {
                    builder.Add(segment);
                }
            }

            var valueSegment = new NumberFormatValueSegment(valueMask);
            builder.Add(valueSegment);

            while (index < _segments.Count)
            {
                INumberFormatSegment segment = _segments[index++];

                if (isPositive == false || IsValidPositiveSegment(segment))
                {
                    builder.Add(segment);
                }
            }

            // MoveToImmutable requires the builder to be exactly full, which holds only when
            // nothing was filtered out; after filtering, ToImmutable copies the shorter contents
            // instead.
            if (builder.Capacity != builder.Count)
            {
                return builder.ToImmutable();
            }
            else
            {
                return builder.MoveToImmutable();
            }
        }

        /// <summary>
        /// Produces a mask of zero placeholders shaped like the input: the integer placeholders, a
        /// decimal point if one was typed, and one placeholder per fractional digit typed. It
        /// throws when there are no digits, and ToNumber checks for digits before reaching it.
        /// </summary>
        private ImmutableArray<IValueMaskPlaceholder> CreateValueMask()
        {
            if (_digits.Count == 0)
            {
                throw new InvalidOperationException("No digits present for the value mask");
            }

            int integralCount;

            if (!HasDecimalSeperator)
            {
                integralCount = _digits.Count;
            }
            else
            {
                integralCount = _decimalSeparator;
            }

            int fractionalCount = _digits.Count - integralCount;

            // A multi-digit integer part collapses to one placeholder unless it starts with 0. So
            // "1234.5" gives the mask 0.0, while "0012" keeps four placeholders and with them its
            // leading zeros.
            if (integralCount > 1 && _digits[0] != 0)
            {
                integralCount = 1;
            }

            // Capacity is computed after the collapse, so it equals exactly the number of
            // placeholders added below, as MoveToImmutable requires.
            ImmutableArray<IValueMaskPlaceholder>.Builder builder
                = ImmutableArray.CreateBuilder<IValueMaskPlaceholder>(integralCount + (HasDecimalSeperator ? 1 : 0) + fractionalCount);

            for (int index = 0; index < integralCount; ++index)
            {
                builder.Add(NumberPlaceholder.Zero);
            }

            if (HasDecimalSeperator)
            {
                builder.Add(DecimalPointPlaceholder.Instance);
            }

            for (int index = 0; index < fractionalCount; ++index)
            {
                builder.Add(NumberPlaceholder.Zero);
            }

            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Pairs a positive section with a negative section that keeps the sign segments; the
        /// negative section is built only when the input was negative. Both sections share the same
        /// mask and the group flag recorded while reading digits. The localization info uses the
        /// separators for the detected kind, but always the culture's plain CurrencySymbol.
        /// </summary>
        private CompositeNumberFormat GenerateFormat()
        {
            ImmutableArray<IValueMaskPlaceholder> valueMask = CreateValueMask();
            ImmutableArray<INumberFormatSegment> positiveSegments = CreateSegments(valueMask, true);
            int fractionDigits = IsPercentage ? 2 : 0;
            var localizationInfo = new NumberFormatLocalizationInfo(GetDecimalSeparator(), GetGroupSeparator(), _cultureInfo.NumberFormat.CurrencySymbol);
            var positiveSection = new NumberFormatSection(positiveSegments, fractionDigits, HasGroupSeparator);

            if (IsNegative)
            {
                ImmutableArray<INumberFormatSegment> negativeSegments = CreateSegments(valueMask, false);
                var negativeSection = new NumberFormatSection(negativeSegments, fractionDigits, HasGroupSeparator);
                return new CompositeNumberFormat(positiveSection, negativeSection, localizationInfo);
            }
            else
            {
                return new CompositeNumberFormat(positiveSection, localizationInfo);
            }
        }

        private static string GetCurrencySymbol(CultureInfo cultureInfo, bool useNormalization)
        {
            if (!useNormalization)
            {
                return cultureInfo.NumberFormat.CurrencySymbol;
            }
            else
            {
                return GetNormalizedCurrencySymbol(cultureInfo);
            }
        }

        /// <summary>
        /// A separator longer than one character can't be compared against a single input
        /// character, so it falls back to '.'. The same pattern gives ',' for groups and '%' for
        /// the percent symbol.
        /// </summary>
        private char GetDecimalSeparatorAsChar()
        {
            string separator = GetDecimalSeparator();

            if (separator.Length != 1)
            {
                return '.';
            }

            return separator[0];
        }

        /// <summary>
        /// Chooses among the culture's three decimal separators by the kind AnalyzePattern decided.
        /// A culture whose currency separator differs from its number separator therefore reads the
        /// same digits differently with and without a currency symbol.
        /// </summary>
        private string GetDecimalSeparator()
        {
            return _parsingKind switch
            {
                NumberParsingKind.Currency => _cultureInfo.NumberFormat.CurrencyDecimalSeparator,
                NumberParsingKind.Percentage => _cultureInfo.NumberFormat.PercentDecimalSeparator,
                _ => _cultureInfo.NumberFormat.NumberDecimalSeparator
            };
        }

        private char GetGroupSeparatorAsChar()
        {
            string separator = GetGroupSeparator();

            if (separator.Length != 1)
            {
                return ',';
            }

            return separator[0];
        }

        private string GetGroupSeparator()
        {
            return _parsingKind switch
            {
                NumberParsingKind.Currency => _cultureInfo.NumberFormat.CurrencyGroupSeparator,
                NumberParsingKind.Percentage => _cultureInfo.NumberFormat.PercentGroupSeparator,
                _ => _cultureInfo.NumberFormat.NumberGroupSeparator
            };
        }

        /// <summary>
        /// Returns the FormKD form of the culture's currency symbol, memoised in the per-thread
        /// cache keyed by the raw symbol. If normalization throws NotSupportedException, the raw
        /// symbol is cached instead, so the failure is not retried on that thread.
        /// </summary>
        private static string GetNormalizedCurrencySymbol(CultureInfo cultureInfo)
        {
            string currencySymbol = cultureInfo.NumberFormat.CurrencySymbol;
            // A null symbol is answered with an empty string and is not cached.
            if (currencySymbol == null)
            {
                return string.Empty;
            }

            Dictionary<string, string> normalizedSymbolCache = NumberParser.NormalizedSymbolCache;
            if (normalizedSymbolCache.TryGetValue(currencySymbol, out string? result))
            {
                return result!;
            }

            try
            {
                result = currencySymbol.Normalize(NormalizationForm.FormKD);
            }
            catch (NotSupportedException)
            {
                result = currencySymbol;
            }

            normalizedSymbolCache.Add(currencySymbol, result);
            return result;
        }

        private static char GetPercentageSymbol(NumberFormatInfo numberFormat)
        {
            if (numberFormat.PercentSymbol.Length != 1)
            {
                return '%';
            }

            return numberFormat.PercentSymbol[0];
        }

        /// <summary>
        /// Compares against a single character, so only one-character separators, or the '.'
        /// fallback, can be recognized.
        /// </summary>
        private bool IsDecimalSeparatorCore(ReadOnlySpan<char> pattern, int index)
        {
            char decimalSeparator = GetDecimalSeparatorAsChar();
            return pattern[index] == decimalSeparator;
        }

        private bool IsDigitCore(ReadOnlySpan<char> pattern, int index)
        {
            return char.IsDigit(pattern[index]);
        }

        /// <summary>
        /// Accepts the exact group separator, or any allowed whitespace when the group separator is
        /// itself allowed whitespace. Under a culture that groups with a no-break space, "12 345"
        /// typed with a plain space therefore reads as 12345.
        /// </summary>
        private bool IsGroupSeparatorCore(ReadOnlySpan<char> pattern, int index)
        {
            char groupSeparator = GetGroupSeparatorAsChar();

            char character = pattern[index];

            return character == groupSeparator || (IsValidWhitespaceCore(groupSeparator) && IsValidWhitespaceCore(character));
        }

        /// <summary>
        /// Compares the symbol with the text starting at index, character by character after
        /// culture-aware lowercasing, so a letter-based symbol matches in any case. The first check
        /// returns false when fewer than symbol.Length characters remain, which also keeps Slice in
        /// range.
        /// </summary>
        private static bool IsMatchingSymbol(ReadOnlySpan<char> pattern, int index, ReadOnlySpan<char> symbol, CultureInfo cultureInfo)
        {
            if (index + symbol.Length - 1 >= pattern.Length)
            {
                return false;
            }

            var slice = pattern.Slice(index, symbol.Length);

            for (int symbolIndex = 0; symbolIndex < symbol.Length; symbolIndex += 1)
            {
                var left = char.ToLower(symbol[symbolIndex], cultureInfo);
                var right = char.ToLower(slice[symbolIndex], cultureInfo);

                if (left != right)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops only the three sign characters that TryPushNegativeCharacter records as text;
        /// whitespace, currency and percent segments stay in the positive section.
        /// </summary>
        private bool IsValidPositiveSegment(INumberFormatSegment candidate)
        {
            if (candidate is NumberFormatTextSegment textSegment)
            {
                if (textSegment.Text == "(" ||
                    textSegment.Text == ")" ||
                    textSegment.Text == "-")
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsValidWhitespaceCore(char character)
        {
            ReadOnlySpan<char> whiteSpace = s_allowedWhiteSpace.Span;

            for (int index = 0; index < whiteSpace.Length; ++index)
            {
                if (whiteSpace[index] == character)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fixes the insertion point once, at the first value push; later pushes leave it
        /// unchanged.
        /// </summary>
        private void UpdateValueMaskPosition()
        {
            if (_valueMaskPosition == -1)
            {
                _valueMaskPosition = _segments.Count;
            }
        }

        /// <summary>
        /// Digits must form one contiguous run: this is true before any value has started, or while
        /// no segment has been added since the value began.
        /// </summary>
        public bool CanPushDigit()
        {
            return (_valueMaskPosition == -1) || (_valueMaskPosition == _segments.Count);
        }

        public bool IsCurrencySymbol(ReadOnlySpan<char> pattern, int index)
        {
            var symbol = GetCurrencySymbol(_cultureInfo, _useNormalization).AsSpan();
            return IsMatchingSymbol(pattern, index, symbol, _cultureInfo);
        }

        public bool IsDecimalSeparator(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length || !CanPushDigit())
            {
                return false;
            }

            return IsDecimalSeparatorCore(pattern, index);
        }

        public bool IsDigit(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length || !CanPushDigit())
            {
                return false;
            }

            return IsDigitCore(pattern, index);
        }

        /// <summary>
        /// Unlike the core check, this requires at least one digit already read and the value still
        /// open.
        /// </summary>
        public bool IsGroupSeparator(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length || !HasDigits || !CanPushDigit())
            {
                return false;
            }

            return IsGroupSeparatorCore(pattern, index);
        }

        /// <summary>
        /// Only ASCII '(', ')' and '-' count as signs; the culture's NegativeSign is not consulted.
        /// </summary>
        public bool IsNegativeCharacter(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            char character = pattern[index];
            return character == '(' || character == ')' || character == '-';
        }

        public bool IsPositiveCharacter(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            char character = pattern[index];
            return character == '+';
        }

        /// <summary>
        /// Accepts both the culture's symbol and a literal '%', so '%' is recognized in any
        /// culture.
        /// </summary>
        public bool IsPercentageSymbol(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            char character = GetPercentageSymbol(_cultureInfo.NumberFormat);
            return pattern[index] == character || pattern[index] == '%';
        }

        /// <summary>
        /// Requires at least one digit. A hyphen excludes parentheses, and parentheses must come as
        /// a complete pair, so "-5", "5-" and "(5)" pass while "(5" fails. Percent and currency
        /// together are refused.
        /// </summary>
        public bool IsValidNumber()
        {
            if (!HasDigits)
            {
                return false;
            }

            if (IsNegative)
            {
                if (HasNegativeHyphen)
                {
                    if (HasNegativeParenthesisStart || HasNegativeParenthesisEnd)
                    {
                        return false;
                    }
                }
                else
                {
                    if (!HasNegativeParenthesisStart || !HasNegativeParenthesisEnd)
                    {
                        return false;
                    }
                }
            }

            if (IsPercentage && IsCurrency)
            {
                return false;
            }

            return true;
        }

        public bool IsValidWhitespace(ReadOnlySpan<char> pattern, int index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            return IsValidWhitespaceCore(pattern[index]);
        }

        public bool IsValue(ReadOnlySpan<char> pattern, int index)
        {
            return IsDigit(pattern, index) || IsDecimalSeparator(pattern, index);
        }

        /// <summary>
        /// ToNumber itself checks only for digits; the caller runs IsValidNumber first so that the
        /// sign rules hold before the value and format are built.
        /// </summary>
        public Number ToNumber()
        {
            if (!HasDigits)
            {
                throw new InvalidOperationException("Could not parse number. No digits present.");
            }

            double value = CalculateValue();
            CompositeNumberFormat format = GenerateFormat();

            return new Number(value, format);
        }

        /// <summary>
        /// At most one currency or percent symbol is accepted per text. The index moves past the
        /// whole symbol, and the segment carries no text; the symbol reaches the format through the
        /// localization info instead.
        /// </summary>
        public bool TryPushCurrencySymbol(ReadOnlySpan<char> pattern, ref int index)
        {
            if (IsCurrency || IsPercentage || !IsCurrencySymbol(pattern, index))
            {
                return false;
            }

            index += GetCurrencySymbol(_cultureInfo, _useNormalization).Length;

            IsCurrency = true;

            var segment = new NumberFormatCurrencySegment();
            _segments.Add(segment);
            return true;
        }

        /// <summary>
        /// The index is advanced before the checks, but a refusal fails the whole parse, so the
        /// position no longer matters. A hyphen is allowed once, before or after the digits; '('
        /// only before any digit; ')' only after digits and an earlier '('; hyphens and parentheses
        /// can't be mixed.
        /// </summary>
        public bool TryPushNegativeCharacter(ReadOnlySpan<char> pattern, ref int index)
        {
            if (index >= pattern.Length)
            {
                return false;
            }

            char character = pattern[index];
            index += 1;

            if (character == '-')
            {
                if (HasNegativeHyphen || HasNegativeParenthesisStart || HasNegativeParenthesisEnd)
                {
                    return false;
                }

                HasNegativeHyphen = true;
            }
            else if (character == '(')
            {
                if (HasDigits || HasNegativeHyphen || HasNegativeParenthesisStart || HasNegativeParenthesisEnd)
                {
                    return false;
                }

                HasNegativeParenthesisStart = true;
            }
            else if (character == ')')
            {
                if (!HasDigits || HasNegativeHyphen || !HasNegativeParenthesisStart || HasNegativeParenthesisEnd)
                {
                    return false;
                }

                HasNegativeParenthesisEnd = true;
            }
            else
            {
                return false;
            }

            // A visible text segment keeps the sign character literally in the generated format.
            var segment = new NumberFormatTextSegment(character.ToString(), true);
            _segments.Add(segment);

            return true;
        }

        /// <summary>
        /// A '+' is accepted only before the digits and when no parenthesis has been seen.
        /// </summary>
        public bool TryConsumePositiveCharacter(ReadOnlySpan<char> pattern, ref int index)
        {
            if (index >= pattern.Length || pattern[index] != '+')
            {
                return false;
            }

            if (HasDigits || HasNegativeParenthesisStart || HasNegativeParenthesisEnd)
            {
                return false;
            }

            HasPositivePlus = true;
            index += 1;

            return true;
        }

        /// <summary>
        /// Advances by one because both accepted percent symbols are single characters.
        /// </summary>
        public bool TryPushPercentageSymbol(ReadOnlySpan<char> pattern, ref int index)
        {
            if (IsCurrency || IsPercentage || !IsPercentageSymbol(pattern, index))
            {
                return false;
            }

            index += 1;

            IsPercentage = true;

            var segment = new NumberFormatPercentSegment();
            _segments.Add(segment);
            return true;
        }

        /// <summary>
        /// Reads the longest run of digits, at most one decimal separator, and any group separators
        /// that sit between digits before the decimal point. For "1,234.5" under en-US the digits
        /// become 1,2,3,4,5, with _decimalSeparator 4 and HasGroupSeparator set. It returns true
        /// only if at least one digit was read, so a lone "." fails.
        /// </summary>
        public bool TryPushValue(ReadOnlySpan<char> pattern, ref int index)
        {
            if (!CanPushDigit() || index >= pattern.Length)
            {
                return false;
            }

            bool success = false;

            // Recorded before reading, so the value segment will sit after every segment already
            // collected, such as a leading "(" or currency symbol.
            UpdateValueMaskPosition();

            while (index < pattern.Length)
            {
                if (IsDigitCore(pattern, index))
                {
                    int digit = (int)char.GetNumericValue(pattern[index++]);

                    // char.IsDigit accepts any Unicode decimal digit; a character without a
                    // numeric value fails the push.
                    if (digit == -1)
                    {
                        return false;
                    }

                    success = true;

                    _digits.Add(digit);
                }
                else if (IsDecimalSeparatorCore(pattern, index) && !HasDecimalSeperator)
                {
                    _decimalSeparator = _digits.Count;
                    index += 1;
                }
                else if (IsGroupSeparatorCore(pattern, index) && HasDigits && !HasDecimalSeperator && IsDigit(pattern, index + 1))
                {
                    HasGroupSeparator = true;
                    index += 1;
                }
                else
                {
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Gathers the run of consecutive allowed whitespace starting at index into one text
        /// segment that keeps the exact characters, leaving index just past the run; "5  %" records
        /// a two-space segment before the percent segment. It always succeeds because the caller
        /// has already checked the first character.
        /// </summary>
        public bool TryPushWhitespace(ReadOnlySpan<char> pattern, ref int index)
        {
            int start = index;

            while (IsValidWhitespace(pattern, index + 1))
            {
                index += 1;
            }

            int length = index - start + 1;
            var segment = new NumberFormatTextSegment(pattern.Slice(start, length).ToString(), true);
            _segments.Add(segment);

            index += 1;
            return true;
        }
    }
}
