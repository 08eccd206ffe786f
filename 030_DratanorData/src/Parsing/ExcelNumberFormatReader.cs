/*
 * Parses a spreadsheet-style number format string into one formatting section per call, splitting
 * on unquoted ';'. ReadSection pulls characters one at a time from an ArrayReader over the
 * string's characters. It hands each one to a Read helper, which appends FormattingEntity values
 * to a shared list and may update shared per-section state: the section kind, a power-of-ten
 * scale, and the group and decimal flags. The first placeholder fixes the kind (number, date, text
 * or General), and a placeholder of another kind in the same section throws. At the section end
 * the list and flags become a text, date or number section, and all per-section state is reset so
 * the next call starts clean.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

using Dratanor.Data.NumberFormatting;
using Dratanor.Library.Buffers;

namespace Dratanor.Data.Parsing {
	/// <summary>
	/// Holds one read position over the whole string, so successive ReadSection calls return the
	/// sections in order.
	/// </summary>
	public sealed class ExcelNumberFormatReader {
		private const char c_xlCurrencyPlaceholder = '$';
		/// <summary>
		/// Each date letter has a lower- and an upper-case constant, and ReadSection sends both to
		/// the same handler, so date codes ignore case.
		/// </summary>
		private const char c_xlDateD = 'd';
		private const char c_xlDateDu = 'D';
		private const char c_xlDateH = 'h';
		private const char c_xlDateHu = 'H';
		private const char c_xlDateM = 'm';
		private const char c_xlDateMu = 'M';
		private const char c_xlDateS = 's';
		private const char c_xlDateSu = 'S';
		private const char c_xlDateY = 'y';
		private const char c_xlDateYu = 'Y';
		private const char c_xlDecimalPoint = '.';
		private const char c_xlEscape = '\\';
		private const char c_xlGroupAndScale = ',';
		private const char c_xlHashPlaceholder = '#';
		private const char c_xlHiddenEscape = '_';
		private const char c_xlLcidDelimiter = '-';
		private const char c_xlPercent = '%';
		private const char c_xlQuestionMarkPlaceholder = '?';
		private const char c_xlRepeatEscape = '*';
		private const char c_xlSectionDivider = ';';
		private const char c_xlSubGroupEnd = ']';
		private const char c_xlSubGroupStart = '[';
		private const char c_xlTextDelimiter = '"';
		private const char c_xlTextPlaceholder = '@';
		private const char c_xlZeroPlaceholder = '0';
		/// <summary>
		/// TryReadGeneral matches this case-sensitively, starting from its first character 'G'.
		/// </summary>
		public const string GeneralFormatString = "General";
		private readonly char[] _buffer;
		private readonly List<FormattingEntity> _entityList;
		private readonly ArrayReader<char> _reader;
		private readonly string _formatString;
		/// <summary>
		/// Character most recently read by ReadSection; ReadEscape, ReadText and TryReadGeneral act
		/// on it instead of reading it again.
		/// </summary>
		private char _currentFormatCode;
		/// <summary>
		/// Section kind fixed by the first placeholder; it stays Unknown until then and is reset
		/// after each section.
		/// </summary>
		private ReaderState _state;
		/// <summary>
		/// Power-of-ten exponent for the section: each scaling comma subtracts 3 and each '%' adds
		/// 2, so "0.0%" gives 2 and "0,," gives -6.
		/// </summary>
		private int _scale;
		/// <summary>
		/// Set only when a comma sits between digit placeholders before any decimal point, as in
		/// "#,##0".
		/// </summary>
		private bool _hasGroupSeparator;
		/// <summary>
		/// Once set, any further '.' in the section becomes a literal decorator.
		/// </summary>
		private bool _hasDecimalSeparator;
		private enum ReaderState {
			Unknown		   = 0,
			Number		   = 1,
			General		   = 2,
			Date		   = 3,
			Text		   = 4
		}
		public ExcelNumberFormatReader(string formatString) {
			// A null string throws. An empty string has no characters, so ReadSection on it
			// returns an empty number section.
			_formatString = formatString ?? throw new ArgumentNullException(nameof(formatString));
			_buffer = _formatString.ToCharArray();
			_reader = new Dratanor.Library.Buffers.ArrayReader<char>(_buffer);
			_entityList = new List<FormattingEntity>(_buffer.Length);
			_scale = 0;
			_hasGroupSeparator = false;
			_hasDecimalSeparator = false;
		}

		/// <summary>
		/// A '$' outside a bracket group adds a visible currency entity and leaves the section kind
		/// unchanged.
		/// </summary>
		private void ReadCurrencyPlaceholder() {
			var entity = new FormattingCurrencyEntity(EntityVisibility.Visible);
			_entityList.Add(entity);
		}

		/// <summary>
		/// Each date reader adds one placeholder per letter, so "yyyy" yields four Year entities;
		/// 'm' stays ambiguous as MonthOrMinute.
		/// </summary>
		private void ReadDatePlaceholderD() {
			SetAndEnsureValidState(ReaderState.Date);
			_entityList.Add(FormattingEntity.DatePlaceholder(EntityDatePlaceholder.Day));
		}

		private void ReadDatePlaceholderH() {
			SetAndEnsureValidState(ReaderState.Date);
			_entityList.Add(FormattingEntity.DatePlaceholder(EntityDatePlaceholder.Hour));
		}

		private void ReadDatePlaceholderM() {
			SetAndEnsureValidState(ReaderState.Date);
			_entityList.Add(FormattingEntity.DatePlaceholder(EntityDatePlaceholder.MonthOrMinute));
		}

		private void ReadDatePlaceholderS() {
			SetAndEnsureValidState(ReaderState.Date);
			_entityList.Add(FormattingEntity.DatePlaceholder(EntityDatePlaceholder.Second));
		}

		private void ReadDatePlaceholderY() {
			SetAndEnsureValidState(ReaderState.Date);
			_entityList.Add(FormattingEntity.DatePlaceholder(EntityDatePlaceholder.Year));
		}

		/// <summary>
		/// The first '.' outside a date section becomes the DecimalPoint placeholder and makes the
		/// section a number; a later '.', or any '.' in a date section, is a literal.
		/// </summary>
		private void ReadDecimalPoint() {
			if (_hasDecimalSeparator || _state == ReaderState.Date) {
				var decoratorEntity = FormattingEntity.Decorator(c_xlDecimalPoint, EntityVisibility.Visible, EntityRepeatability.Single);
				_entityList.Add(decoratorEntity);
				// In a date section up to three zeros after the '.' are the second's fraction, as in
				// "ss.00", and not number placeholders.
				for (int i = 0; i < 3 && _state == ReaderState.Date && _reader.CanPeek() && _reader.Peek() == c_xlZeroPlaceholder; i++) {
					// If these zeros were not consumed here, ReadSection would read them as number
					// placeholders and throw for mixing date and number codes.
					_entityList.Add(FormattingEntity.Decorator(_reader.Read(), EntityVisibility.Visible, EntityRepeatability.Single));
				}
			} else {
				SetAndEnsureValidState(ReaderState.Number);
				_hasDecimalSeparator = true;
				var valuePlaceholderEntity = FormattingEntity.ValuePlaceholder(EntityNumberPlaceholder.DecimalPoint);
				_entityList.Add(valuePlaceholderEntity);
			}
		}

		/// <summary>
		/// Handles '\\', '_' and '*': the next character becomes a literal decorator, hidden after
		/// '_' and repeatable after '*'.
		/// </summary>
		private void ReadEscape() {
			if (_reader.CanRead() == false) {
				throw new ArgumentException($"Invalid format string: '{_formatString}'. The last character of the format string cannot be an escape character '{_currentFormatCode}'.", nameof(_formatString));
			}
			var nextValue = _reader.Read();
			var valueVisibility = (_currentFormatCode == c_xlHiddenEscape) ? EntityVisibility.Hidden : EntityVisibility.Visible;
			var repeatBehavior = (_currentFormatCode == c_xlRepeatEscape) ? EntityRepeatability.Repeatable : EntityRepeatability.Single;

			var entity = FormattingEntity.Decorator(nextValue, valueVisibility, repeatBehavior);
			_entityList.Add(entity);
		}

		/// <summary>
		/// Decides whether a comma is a literal, a thousands separator or a scale-down by 1000. It
		/// looks at the character before the comma and scans ahead without consuming placeholders.
		/// </summary>
		private void ReadGroupAndNumberScale() {
			// Offset -1 is the comma just read, so -2 is the character before it; at the start of
			// the string this is '\0', which makes the comma a literal.
			char previousCharacter = _reader.CanPeek(-2) ? _reader.Peek(-2) : '\0';
			// need to determine if this is a thousands separator or a number scale or if
			// the comma is escaped. If it is not a number scale, then it's just a regular
			// decorator
			if (previousCharacter != c_xlZeroPlaceholder && previousCharacter != c_xlHashPlaceholder && previousCharacter != c_xlQuestionMarkPlaceholder && previousCharacter != c_xlDecimalPoint) {
				var decoratorEntity = FormattingEntity.Decorator(c_xlGroupAndScale, EntityVisibility.Visible, EntityRepeatability.Single);
				_entityList.Add(decoratorEntity);
				// A run of literal commas collapses into the single decorator above.
				while (_reader.CanPeek(0) && _reader.Peek(0) == c_xlGroupAndScale) {
					_reader.Skip(1);
				}
			} else {
				if (!_reader.CanPeek()) { //if trailing comma is at end of format, just scale by a thousand.
					_scale -= 3;
					return;
				}
				// Starts at one thousand. The scan keeps it, deepens it for each further comma, or
				// cancels it to 0 when a digit placeholder follows; in "#,##0" the '#' after the
				// comma sets 0 and marks grouping.
				int nextScale = -3;
				int i = 0;
				bool foundIntegerCharacterAfterDecimalSeparator = false;
				bool shouldContinue = true;
				while (shouldContinue && _reader.CanPeek(i)) {
					char peekValue = _reader.Peek(i);
					if (peekValue == c_xlDecimalPoint) {
						if (_hasDecimalSeparator) {
							foundIntegerCharacterAfterDecimalSeparator = true;
						} else if (foundIntegerCharacterAfterDecimalSeparator) {
							// dot is a separator; prior value did not indicate scaling
							shouldContinue = false;
							nextScale = 0;
						} else {
							shouldContinue = false;
						}
						i++;
					} else if (peekValue == c_xlGroupAndScale) {
						// Each further comma is consumed and deepens the scale by another
						// thousand. The i-- and i++ cancel out because Skip moves the reader past
						// the comma, so offset i already points at the next character; "0,," ends
						// with -6.
						nextScale -= 3;
						i--;
						_reader.Skip(1);
						i++;
					} else if (peekValue == c_xlEscape) {
						// After an escape, any later digit placeholder in the rest of the section
						// means the comma was a separator, not a scale.
						for (int j = 0; _reader.CanPeek(j); j++) {
							char remainingValue = _reader.Peek(j);
							if (remainingValue == c_xlSectionDivider) {
								break;
							}
							if (remainingValue == c_xlZeroPlaceholder || remainingValue == c_xlHashPlaceholder || remainingValue == c_xlQuestionMarkPlaceholder) {
								nextScale = 0;
								break;
							}
						}
						shouldContinue = false;
					} else {
						// Peeked placeholders are not consumed, so ReadSection still reads them as
						// placeholders afterwards.
						switch (peekValue) { 
							case c_xlHashPlaceholder:
							case c_xlZeroPlaceholder:
							case c_xlQuestionMarkPlaceholder:
								if (foundIntegerCharacterAfterDecimalSeparator || _hasDecimalSeparator) {
									shouldContinue = false;
									nextScale = 0;
								} else {
									_hasGroupSeparator = true;
									shouldContinue = false;
									nextScale = 0;
								}
								break;
							case c_xlSectionDivider:
								shouldContinue = false;
								break;
							// Other characters are passed over; they set the flag under which a
							// later '.' cancels the scale.
							default:
								foundIntegerCharacterAfterDecimalSeparator = true;
								break;
						}
						i++;
					}						
				}
				// Scaling commas add no entity; their effect lives only in _scale.
				_scale = _scale + nextScale;
			}
		}

		private void ReadHashPlaceholder() {
			SetAndEnsureValidState(ReaderState.Number);
			var entity = FormattingEntity.ValuePlaceholder(EntityNumberPlaceholder.Hash);
			_entityList.Add(entity);
		}

		/// <summary>
		/// '%' adds a visible percent entity and multiplies by 100 through the scale.
		/// </summary>
		private void ReadPercent() {
			var entity = new FormattingPercentEntity(EntityVisibility.Visible);
			_entityList.Add(entity);
			_scale += 2;
		}

		private void ReadQuestionMarkPlaceholder() {
			SetAndEnsureValidState(ReaderState.Number);
			var entity = FormattingEntity.ValuePlaceholder(EntityNumberPlaceholder.QuestionMark);
			_entityList.Add(entity);
		}

		/// <summary>
		/// Reads a bracket group after '['. Only "[$X-Y]" produces output: X's characters become
		/// literals and the part from '-' to ']' is skipped. Any other group is dropped whole, "[]"
		/// yields nothing, and a ';' inside a group throws.
		/// </summary>
		private void ReadSubGroupSection() {
			if (_reader.CanRead() == false) {
				throw new InvalidFormatException("A group section without a valid end group section was found.", _formatString);
			}
			// The character right after '[' decides the group kind; the '$' is consumed and not
			// emitted.
			var peekValue = _reader.Read();
			if (peekValue == c_xlSubGroupEnd) {
				return;
			}
			if (peekValue != c_xlCurrencyPlaceholder) {
				SkipRemainingCharactersInGroup();
				return;
			}
			while (_reader.CanRead()) {
				char peek = _reader.Read();
				switch (peek) {
				case ';':
					throw new InvalidFormatException("An invalid section divider character was found inside a group.", _formatString);
				case '-':
					SkipRemainingCharactersInGroup();
					return;
				case ']':
					return;
				default:
					var entity = FormattingEntity.Decorator(peek, EntityVisibility.Visible, EntityRepeatability.Single);
					_entityList.Add(entity);
					break;
				}
			}
		}

		private void ReadTextPlaceholder() {
			SetAndEnsureValidState(ReaderState.Text);
			var entity = FormattingEntity.TextPlaceholder();
			_entityList.Add(entity);
		}

		private void ReadText() {
			var entity = FormattingEntity.Decorator(_currentFormatCode, EntityVisibility.Visible, EntityRepeatability.Single);
			_entityList.Add(entity);
		}

		private void ReadZeroPlaceholder() {
			SetAndEnsureValidState(ReaderState.Number);
			var entity = FormattingEntity.ValuePlaceholder(EntityNumberPlaceholder.Zero);
			_entityList.Add(entity);
		}

		/// <summary>
		/// The first placeholder of a section fixes its kind, and a later one of another kind, such
		/// as '0' after 'd', throws. Currency, percent, literals and escapes never call this, so
		/// they fit any kind.
		/// </summary>
		private void SetAndEnsureValidState(ReaderState state) {
			if (_state == ReaderState.Unknown) {
				_state = state;
			} else if (_state != state) {
				throw new InvalidFormatException("Cannot parse mixed format", _formatString);
			}
		}

		/// <summary>
		/// Consumes up to and including ']'; reaching the end first throws.
		/// </summary>
		private void SkipRemainingCharactersInGroup() {
			while (_reader.CanRead()) {
				var next = _reader.Read();
				switch (next) {
				case ';':
					throw new InvalidFormatException("An invalid section divider character was found inside a group.", _formatString);
				case ']':
					return;
				}
			}
			throw new InvalidFormatException("A group section without a valid end group section was found.", _formatString);
		}

		/// <summary>
		/// Offset -1 is the character already read, so the match of "am/pm" starts there and
		/// ignores case; on success the remaining four characters are skipped. A partial match such
		/// as "am" alone returns false and consumes nothing.
		/// </summary>
		private bool TryReadAmPm() {
			string amPmKeyword = "am/pm";
			for (int i = 0; i < amPmKeyword.Length; i++) {
				if (_reader.CanPeek(i - 1) == false || char.ToLowerInvariant(_reader.Peek(i - 1)) != amPmKeyword[i]) {
					return false;
				}
			}
			_reader.Skip(amPmKeyword.Length - 1);
			SetAndEnsureValidState(ReaderState.Date);
			FormattingAmPmEntity entity = new FormattingAmPmEntity(EntityVisibility.Visible);
			_entityList.Add(entity);
			return true;
		}

		/// <summary>
		/// Matches "General" exactly and case-sensitively from the current character; a failed
		/// match consumes nothing, so the caller falls back to a literal.
		/// </summary>
		private bool TryReadGeneral() {
			if (_currentFormatCode != GeneralFormatString[0]) {
				return false;
			}
			for (int i = 1; i < GeneralFormatString.Length; i++) {
				if (_reader.CanPeek(i - 1) == false || _reader.Peek(i - 1) != GeneralFormatString[i]) {
					return false;
				}
			}
			_reader.Skip(GeneralFormatString.Length - 1);
			SetAndEnsureValidState(ReaderState.General);
			FormattingEntity entity = FormattingEntity.GeneralPlaceholder();
			_entityList.Add(entity);
			return true;
		}

		/// <summary>
		/// Called only for characters that have no case of their own in ReadSection; General is
		/// tried before am/pm.
		/// </summary>
		private bool TryReadKeywords() {
			if (TryReadGeneral()) {
				return true;
			}
			if (TryReadAmPm()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// The message includes the position of the last read character.
		/// </summary>
		private ArgumentException UnexpectedSectionDividerException() {
			string message = $"A section format string '{_formatString}' cannot contain an unescaped section divider character '{_currentFormatCode}' at location {_reader.LastReadIndex}.";
			return new ArgumentException(message, nameof(_formatString));
		}

		/// <summary>
		/// Alternating this with ReadSection yields the sections in order; it turns false once the
		/// whole string is consumed.
		/// </summary>
		public bool CanRead() {
			return _reader.CanRead();
		}

		/// <summary>
		/// Reads characters until an unquoted ';' or the end of the string; the ';' is consumed but
		/// not emitted.
		/// </summary>
		public IExcelFormatSection ReadSection() {
			bool inQuotes = false;
			while (_reader.CanRead()) {
				_currentFormatCode = _reader.Read();
				// Inside quotes every character, including ';' and placeholder codes, is a
				// literal, while the quote marks themselves emit nothing.
				if (inQuotes && _currentFormatCode != c_xlTextDelimiter) {
					ReadText();
					continue;
				}
				if (_currentFormatCode == c_xlSectionDivider) {
					break;
				}
				switch (_currentFormatCode) {
					case c_xlTextDelimiter:
						inQuotes = !inQuotes;
						break;
					case c_xlRepeatEscape:
					case c_xlEscape:
					case c_xlHiddenEscape:
						ReadEscape();
						break;
					case c_xlCurrencyPlaceholder:
						ReadCurrencyPlaceholder();
						break;
					case c_xlZeroPlaceholder:
						ReadZeroPlaceholder();
						break;
					case c_xlHashPlaceholder:
						ReadHashPlaceholder();
						break;
					case c_xlQuestionMarkPlaceholder:
						ReadQuestionMarkPlaceholder();
						break;
					case c_xlTextPlaceholder:
						ReadTextPlaceholder();
						break;
					case c_xlDateYu:
					case c_xlDateY:
						ReadDatePlaceholderY();
						break;
					case c_xlDateMu:
					case c_xlDateM:
						ReadDatePlaceholderM();
						break;
					case c_xlDateDu:
					case c_xlDateD:
						ReadDatePlaceholderD();
						break;
					case c_xlDateHu:
					case c_xlDateH:
						ReadDatePlaceholderH();
						break;
					case c_xlDateSu:
					case c_xlDateS:
						ReadDatePlaceholderS();
						break;
					case c_xlDecimalPoint:
						ReadDecimalPoint();
						break;
					case c_xlGroupAndScale:
						ReadGroupAndNumberScale();
						break;
					case c_xlPercent:
						ReadPercent();
						break;
					case c_xlSubGroupStart:
						ReadSubGroupSection();
						break;
					default:
						if (!TryReadKeywords()) {
							ReadText();
						}
						break;
				}
			}

			// Because a quoted ';' does not end the section, an unclosed quote runs to the end of
			// the string and throws here.
			if (inQuotes) {
				throw new InvalidFormatException($"The format contains unmatched text delimiters [{c_xlTextDelimiter}]. These delimiters are required to be matched up in pairs.", _formatString);
			}

			// ToImmutableArray copies the entities, so clearing the shared list below leaves the
			// returned section intact.
			var formattingEntities = _entityList.ToImmutableArray();
			IExcelFormatSection section;
			switch (_state) {
				case ReaderState.Text:
					section = new ExcelTextFormatSection(formattingEntities);
					break;
				case ReaderState.Date:
					section = new ExcelDateFormatSection(formattingEntities);
					break;
				// A section with no placeholders, such as pure literal text or an empty string,
				// becomes a number section.
				case ReaderState.Unknown:
				case ReaderState.Number:
				case ReaderState.General:
					section = new ExcelNumberFormatSection(formattingEntities, _scale, _hasGroupSeparator);
					break;
				default:
					throw new NotSupportedException($"Unsupported state : {_state}");
			}
			// Reset so the next ReadSection starts fresh; only the reader position and
			// _currentFormatCode carry over.
			_entityList.Clear();
			_hasDecimalSeparator = false;
			_hasGroupSeparator = false;
			_scale = 0;
			_state = ReaderState.Unknown;
			return section;
		}
	}
}
