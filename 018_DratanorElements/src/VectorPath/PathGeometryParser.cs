using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;

using Dratanor.Elements.VectorPath;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.VectorPath;

/// <summary>
/// Parser for PathGeometry objects. Takes input in both Abbreviated Geometry Mini-Language and standard svg path syntax formats.
/// </summary>
public static class PathGeometryParser
{
	//  constants
	//  =========
	private const bool c_allowComma = true;
	private const bool c_allowSign = true;
	private const bool c_isClosed = false;
	private const bool c_isFilled = true;

	/// <summary>
	/// Returns ',' unless the culture's decimal separator starts with a comma. In that case ';' is
	/// returned so list items can't be confused with decimal fractions.
	/// </summary>
	internal static char GetNumericListSeparator(IFormatProvider provider)
	{
		char numericListSeparator = ',';
		NumberFormatInfo instance = NumberFormatInfo.GetInstance(provider);
		if (instance.NumberDecimalSeparator.Length > 0 && numericListSeparator == instance.NumberDecimalSeparator[0])
		{
			numericListSeparator = ';';
		}
		return numericListSeparator;
	}

	/// <summary>
	/// Parses path markup and creates a PathGeometry from it.
	/// </summary>
	/// <param name="path">The string formated in Path Markup specifications.</param>
	/// <param name="width">The maximum width to constrain Figures within the Path Geometry.</param>
	/// <param name="height">The maximum height to constrain Figures within the Path Geometry.</param>
	/// <exception cref="FormatException"></exception>
	public static PathGeometry Parse(string path, double width = 24, double height = 24)
	{
		// Completed segment lists become figures. A figure is flushed on each new M/m, after Z/z
		// and at end of input, so an empty segment list never becomes a figure.
		ImmutableArray<Figure>.Builder Builder_Figures = ImmutableArray.CreateBuilder<Figure>();
		const bool figureIsFilled = true;

		ImmutableArray<ISegment>.Builder Builder_Segments = ImmutableArray.CreateBuilder<ISegment>();

		// Stays EvenOdd unless an F/f command appears. If several do, the last one wins.
		FillRule fillRule = FillRule.EvenOdd;

		const bool figureIsClosed = false;
		CultureInfo formatProvider = CultureInfo.InvariantCulture;
		string pathString = path;

		// Every reader shares this index by ref. It always points at the next unread character.
		int curIndex = 0;
		bool figureStarted = false;

		// Initial value is the only value that is needed. No incremental updates occur in this method.
		Point lastPoint = new Point(0, 0);
		// Stores the previous last point. Used to calculate the second control point for quadratic Béziers.
		Point secondLastPoint = new Point(0, 0);
		// Stores the first point. The target of the 'z' close path command.
		Point firstPoint = new Point(0, 0);

		char last_cmd = ' ';

		// Only the first token is checked, and it must be M/m or F/f or a FormatException follows.
		// Empty or whitespace-only input gives a geometry with no figures.
		bool first = true;

		while (ReadToken(out char cmd, ref curIndex, pathString))
		{
			if (first)
			{
				switch (cmd)
				{
					case 'M':
					case 'm':
						break;
					default:
						if (cmd != 'f' && cmd != 'F')
						{
							ThrowBadToken(pathString, curIndex);
						}

						break;
				}

				first = false;
			}

			switch (cmd)
			{
				case 'f':
				case 'F':
					// fill
					double fillValue = ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider);
					// Only exactly 0 selects EvenOdd. Any other value, such as 1 or -1, selects
					// Nonzero.
					fillRule = fillValue == 0 ? FillRule.EvenOdd : FillRule.Nonzero;
					break;

				case 'M':
				case 'm':
					// parse points  
					lastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);

					// A move starts a new figure, so the segments of the open one are flushed
					// first.
					if (Builder_Segments.Count > 0)
					{
						Builder_Figures.Add(new Figure(figureIsClosed, figureIsFilled, Builder_Segments.ToImmutable()));
						Builder_Segments.Clear();
					}

					figureStarted = true;
					firstPoint = lastPoint;
					last_cmd = 'M';

					// any subsequent points are a Line
					while (IsNumber(c_allowComma, pathString, ref curIndex))
					{
						Point LastLocation = lastPoint;
						lastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);

						var newLineSegment = new LineSegment(LastLocation, lastPoint);
						Builder_Segments.Add(newLineSegment);

						last_cmd = 'L';
					}

					break;

				case 'l':
				case 'L':
				case 'h':
				case 'H':
				case 'v':
				case 'V':
					EnsureFigure(figureStarted);
					// The command needs at least one value. Further values repeat the same command
					// without restating the letter.
					do
					{
						Point prev = lastPoint;
						switch (cmd)
						{

							case 'l':
								lastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
								break;

							case 'L':
								lastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
								break;

							case 'h':
								// h and v add to the current coordinate, while H and V replace it.
								// The other axis is unchanged.
								lastPoint = new Point(lastPoint.X + ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider), lastPoint.Y);
								break;

							case 'H':
								lastPoint = new Point(ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider), lastPoint.Y);
								break;

							case 'v':
								lastPoint = new Point(lastPoint.X, lastPoint.Y + ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider));
								break;

							case 'V':
								lastPoint = new Point(lastPoint.X, ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider));
								break;
						}

						// We only hit this case when path's LCHV commands are used.
						var newLineSegment = new LineSegment(prev, lastPoint);
						Builder_Segments.Add(newLineSegment);

					} while (IsNumber(c_allowComma, pathString, ref curIndex));

					// Technically, this can be Line or Point, but we track it as Line.
					last_cmd = 'L';
					break;

				case 'C':
				case 'c':
				case 'S':
				case 's':
					EnsureFigure(figureStarted);
					do
					{
						Point parsedPoint01;
						// secondLastPoint keeps the second control point of the last cubic so a
						// following S can reflect it.
						if (cmd == 's' || cmd == 'S')
						{
							// The first control point is assumed to be
							// the reflection of the second control point on
							// the previous command relative to the current point.
							if (last_cmd == 'C')
							{
								// Mirrors through the current point. With current (5,5) and prior
								// control (3,4), the result is (7,6).
								parsedPoint01 = Reflect(lastPoint, secondLastPoint);
							}
							else
							{
								// When the previous command was not a cubic, the first control
								// point coincides with the current point. C and S both record 'C'.
								parsedPoint01 = lastPoint;
							}

							// For S this value is the second control point. Relative points all
							// use the segment start, because lastPoint moves only after them.
							secondLastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
						}
						else
						{
							parsedPoint01 = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
							secondLastPoint = ReadPoint(cmd, c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
						}

						Point startPoint = lastPoint;
						lastPoint = ReadPoint(cmd, c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);

						var newBezierSegment = new BezierSegment(startPoint, parsedPoint01, secondLastPoint, lastPoint);
						Builder_Segments.Add(newBezierSegment);

						last_cmd = 'C';
					}
					while (IsNumber(c_allowComma, pathString, ref curIndex));

					break;

				case 'Q':
				case 'q':
				case 'T':
				case 't':
					EnsureFigure(figureStarted);
					do
					{
						// Captures the segment start before lastPoint moves.
						Point parsedPoint03 = lastPoint;
						if (cmd == 't' || cmd == 'T')
						{
							// The control point is assumed to be the reflection of
							// the control point on the previous command relative
							// to the current point.
							if (last_cmd == 'Q')
							{
								// secondLastPoint now holds this quadratic's control point, so a
								// following T reflects it again.
								secondLastPoint = Reflect(lastPoint, secondLastPoint);
							}
							else
							{
								secondLastPoint = lastPoint;
							}

							lastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);

						}
						else
						{
							secondLastPoint = ReadPoint(cmd, !c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
							lastPoint = ReadPoint(cmd, c_allowComma, pathString, ref curIndex, formatProvider, lastPoint);
						}

						var newBezierSegment = new QuadraticBezierSegment(parsedPoint03, secondLastPoint, lastPoint);
						Builder_Segments.Add(newBezierSegment);

						last_cmd = 'Q';
					}
					while (IsNumber(c_allowComma, pathString, ref curIndex));

					break;

				case 'A':
				case 'a':
					EnsureFigure(figureStarted);
					do
					{
						// Values are read in this order: rx, ry, x-axis rotation, large-arc flag,
						// sweep flag, end point.
						var sizeOfEllipse = new Size(ReadNumber(!c_allowComma, pathString, ref curIndex, formatProvider), ReadNumber(c_allowComma, pathString, ref curIndex, formatProvider));
						double rotation = ReadNumber(c_allowComma, pathString, ref curIndex, formatProvider);
						// Each flag is a single character, so "11" yields two flags with no
						// separator between them.
						bool isLargeArc = ReadBool(pathString, ref curIndex);
						bool isSweepDirectionClockwise = ReadBool(pathString, ref curIndex);

						Point LastLocation = lastPoint;
						lastPoint = ReadPoint(cmd, true, pathString, ref curIndex, formatProvider, lastPoint);

						// A set sweep flag maps to Clockwise.
						var sweepDirection = isSweepDirectionClockwise ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

						var newArcSegment = new ArcSegment(LastLocation, lastPoint, sizeOfEllipse, rotation, sweepDirection, isLargeArc);
						Builder_Segments.Add(newArcSegment);
					}
					while (IsNumber(c_allowComma, pathString, ref curIndex));

					// Set once after the loop. An S or T after an arc gets no reflection.
					last_cmd = 'A';
					break;

				case 'Z':
				case 'z':
					// No closing segment is added. Z marks the figure closed, ends it and moves the
					// current point back to the figure's first point.
					EnsureFigure(figureStarted);
					figureStarted = false;

					last_cmd = 'Z';
					// After z, relative commands resolve against the figure's start point.
					lastPoint = firstPoint;

					break;

				default:
					ThrowBadToken(pathString, curIndex);
					break;
			}

			// figureStarted is false only after Z, so a closed figure's segments are flushed at
			// once.
			if (Builder_Segments.Count > 0)
			{
				if (figureStarted == false)
				{
					Builder_Figures.Add(new Figure(true, figureIsFilled, Builder_Segments.ToImmutable()));
					Builder_Segments.Clear();
				}
			}
		}

		// Flushes a final figure that was never closed.
		if (Builder_Segments.Count > 0)
		{
			Builder_Figures.Add(new Figure(figureIsClosed, figureIsFilled, Builder_Segments.ToImmutable()));
			Builder_Segments.Clear();
		}

		// width and height pass through unchanged. Parsing neither scales nor clips coordinates.
		return new PathGeometry(fillRule, Builder_Figures.ToImmutable(), width, height);
	}

	private static void EnsureFigure(bool figureStarted){ /* nop */ }

	/// <summary>
	/// Peeks without consuming the number. It does skip whitespace and at most one comma, and a
	/// comma followed by a non-number throws, so "1 1,Z" fails.
	/// </summary>
	private static bool IsNumber(bool allowComma, string pathString, ref int curIndex)
	{
		bool commaMet = SkipWhiteSpace(allowComma, pathString, ref curIndex);

		if (More(curIndex, pathString.Length))
		{
			char ch = pathString[curIndex];

			// 'I' and 'N' admit "Infinity" and "NaN". These parse, but QuadraticBezierSegment
			// rejects such points.
			if (ch == '.' || ch == '-' || ch == '+' || (ch >= '0' && ch <= '9') || ch == 'I' // Infinity
				|| ch == 'N') // NaN
			{
				return true;
			}
		}
		if (commaMet)
		{
			ThrowBadToken(pathString, curIndex);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static bool More(int curIndex, int pathLength)
	{
		return curIndex < pathLength;
	}

	private static bool ReadBool(string pathString, ref int curIndex)
	{
		SkipWhiteSpace(c_allowComma, pathString, ref curIndex);
		if (More(curIndex, pathString.Length))
		{
			// Consumes exactly one character. Anything other than '0' or '1', or end of input,
			// throws.
			char c = pathString[curIndex++];
			if (c == '0')
			{
				return false;
			}
			if (c == '1')
			{
				return true;
			}
		}
		ThrowBadToken(pathString, curIndex);
		return false;
	}

	private static double ReadNumber(bool allowComma, string pathString, ref int curIndex, IFormatProvider formatProvider)
	{
		if (!IsNumber(allowComma, pathString, ref curIndex))
		{
			ThrowBadToken(pathString, curIndex);
		}

		bool isSimple = true;
		int start = curIndex;
		int pathLength = pathString.Length;

		// Allow for a leading sign
		if (More(curIndex, pathString.Length) && (pathString[curIndex] == '-' || pathString[curIndex] == '+'))
		{
			curIndex++;
		}

		if (More(curIndex, pathLength) && pathString[curIndex] == 'I')
		{
			// Infinity
			curIndex = Math.Min(curIndex + 8, pathLength); // "Infinity".Length
			isSimple = false;
		}
		else if (More(curIndex, pathLength) && pathString[curIndex] == 'N')
		{
			// NaN
			curIndex = Math.Min(curIndex + 3, pathLength); // "NaN".Length
			isSimple = false;
		}
		else
		{
			// Handle the integer digits
			SkipDigits(false, pathString, ref curIndex);

			if (More(curIndex, pathLength) && pathString[curIndex] == '.')
			{
				// Handle a decimal point and the fractional digits
				isSimple = false;
				curIndex++;
				SkipDigits(false, pathString, ref curIndex);
			}

			if (More(curIndex, pathLength) &&
				(pathString[curIndex] == 'E' || pathString[curIndex] == 'e'))
			{
				// Handle scientific notation
				isSimple = false;
				curIndex++;
				SkipDigits(true, pathString, ref curIndex);
			}
		}

		// isSimple is cleared by '.', 'e' or Infinity/NaN. So only plain integers of at most 8
		// characters, sign included, take this path. E.g. "-1234567" does, "123456789" does not.
		if (isSimple && (curIndex - start <= 8/*"-dddddd.".Length*/))
		{
			// Fast path for integers and simple fractions without exponential
			// notation, allowing up to 6 digits to the left and right of the
			// decimal point (max precision of float is 6.9)
			int sign = 1;
			if (pathString[start] == '+')
			{
				start++;
			}
			else if (pathString[start] == '-')
			{
				start++;
				sign = -1;
			}

			int intResult = 0;

			for (; start < curIndex; start++)
			{
				// At most 8 digits means at most 99,999,999, which fits in int.
				intResult = (intResult * 10) + (pathString[start] - '0');
			}

			return intResult * sign;
		}
		else
		{
			// For slow path, punt to double.Parse.
			try
			{
				// formatProvider is the invariant culture passed by Parse. Only the scanned span
				// is parsed.
				return double.Parse(pathString.AsSpan(start, curIndex - start), formatProvider);
			}
			catch (FormatException ex)
			{
				// Rewrapped so the message matches ThrowBadToken, with the parse error kept as
				// inner exception.
				throw new FormatException(
					string.Format("Unexpected character in path '{0}' at position {1}", pathString, curIndex - 1),
					ex);
			}
		}
	}

	private static Point ReadPoint(char cmd, bool allowcomma, string pathString, ref int curIndex, IFormatProvider formatProvider, Point lastPoint)
	{
		// Only x honours allowcomma. y may always follow a comma, as in "10,20".
		double x = ReadNumber(allowcomma, pathString, ref curIndex, formatProvider);
		double y = ReadNumber(c_allowComma, pathString, ref curIndex, formatProvider);
		// Lowercase letters (code >= 'a') are relative, so their offsets are added to lastPoint.
		if (cmd >= 'a')
		{
			x += lastPoint.X;
			y += lastPoint.Y;
		}
		return new Point(x, y);
	}

	private static bool ReadToken(out char token, ref int curIndex, string pathString)
	{
		// A comma directly before a command letter throws.
		SkipWhiteSpace(!c_allowComma, pathString, ref curIndex);

		if (More(curIndex, pathString.Length))
		{
			token = pathString[curIndex++];
			return true;
		}
		else
		{
			token = ' ';
			return false;
		}
	}

	private static Point Reflect(Point lastPoint, Point secondLastPoint)
	{
		return new Point((2 * lastPoint.X) - secondLastPoint.X, (2 * lastPoint.Y) - secondLastPoint.Y);
	}

	private static void SkipDigits(bool signAllowed, string pathString, ref int curIndex)
	{
		if (signAllowed && More(curIndex, pathString.Length) &&
			(pathString[curIndex] == '-' || pathString[curIndex] == '+'))
		{
			curIndex++;
		}

		while (More(curIndex, pathString.Length) && pathString[curIndex] >= '0' && pathString[curIndex] <= '9')
		{
			curIndex++;
		}
	}

	/// <summary>
	/// Returns whether a comma was skipped. A second comma in the same run throws.
	/// </summary>
	private static bool SkipWhiteSpace(bool allowComma, string pathString, ref int curIndex)
	{
		bool commaMet = false;
		while (More(curIndex, pathString.Length))
		{
			char ch = pathString[curIndex];
			switch (ch)
			{
				// On the first pass, likely case. Bail ASAP.
				case (char)0xA: // LineFeed "\n" 
				case ' ':
					break;

				case ',':
					if (allowComma)
					{
						commaMet = true;
						allowComma = false; // one comma per whitespace
					}
					else
					{
						ThrowBadToken(pathString, curIndex);
					}
					break;

				case '\t':
				case '\r':
				case (char)0xB: // VerticalTab  
				case (char)0xC: // Formfeed
					break;

				default:
					// Stops at the first non-whitespace character. Characters above 'z' are
					// skipped only when char.IsWhiteSpace says so.
					if ((ch > ' ' && ch <= 'z') || !char.IsWhiteSpace(ch)) { return commaMet; }
					break;
			}
			curIndex++;
		}
		// We get to the end and return commaMet.
		return commaMet;
	}

	[DoesNotReturn]
	private static void ThrowBadToken(string pathString, int curIndex)
	{
		// The position reported is curIndex - 1, the last consumed character.
		throw new FormatException(string.Format("Unexpected character in path '{0}' at position {1}", pathString, curIndex - 1));
	}
}
