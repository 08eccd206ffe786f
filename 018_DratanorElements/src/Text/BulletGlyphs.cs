/*
 * Maps a bullet style and a list item's position to the marker text drawn before that item. Shape,
 * linear and special styles return a fixed symbol. Lettered and numbered styles compute their
 * marker from the zero-based item index. None returns an empty string, and any other style throws
 * NotSupportedException.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements.Text;

public static class BulletGlyphs
{
	/// <summary>
	/// Only the lettered and numbered styles read listIndex; every other style ignores it.
	/// </summary>
	public static string GetGlyph(BulletStyle bulletStyle, ListItemIndex listIndex)
	{
		string result;
		switch (bulletStyle)
		{
			// Bullet styles
			case BulletStyle.Bullet:
				result = "•";
				break;

			case BulletStyle.Dash:
				result = "-";
				break;

			// Numeric styles
			case BulletStyle.ABC:
				// Adds the index to the character code of 'A', so index 0 gives "A." and index 2
				// gives "C.".
				result = (char)(65 + listIndex.Index.Value) + ".";
				break;

			case BulletStyle.abc:
				// Counts from 'a' in the same way, so index 1 gives "b.".
				result = (char)(97 + listIndex.Index.Value) + ".";
				break;

			case BulletStyle.Numeric:
				// Shifts the zero-based index to a one-based number, so index 0 gives "1.".
				result = (listIndex.Index.Value + 1) + ".";
				break;

			// Empty style
			case BulletStyle.None:
				result = string.Empty; // No bullet
				break;

			// Shape styles
			case BulletStyle.Square:
				result = "▪";
				break;
			case BulletStyle.CircleOpen:
				result = "◦";
				break;
			case BulletStyle.SquareOpen:
				result = "▫";
				break;
			case BulletStyle.Diamond:
				result = "◆";
				break;
			case BulletStyle.DiamondOrnate:
				result = "❖";
				break;
			case BulletStyle.TriangleRight:
				result = "►";
				break;
			case BulletStyle.TriangleSmall:
				result = "‣";
				break;

			// Linear styles
			case BulletStyle.EnDash:
				result = "–";
				break;
			case BulletStyle.EmDash:
				result = "—";
				break;
			case BulletStyle.Arrow:
				result = "→";
				break;
			case BulletStyle.Arrowhead:
				result = "➤";
				break;
			case BulletStyle.Chevron:
				result = "›";
				break;
			case BulletStyle.Checkmark:
				result = "✓";
				break;

			// Special styles
			case BulletStyle.Star:
				result = "★";
				break;
			case BulletStyle.StarFourPointed:
				result = "✦";
				break;
			case BulletStyle.Asterisk:
				result = "*";
				break;
			case BulletStyle.Dagger:
				result = "†";
				break;
			case BulletStyle.DoubleDagger:
				result = "‡";
				break;
			case BulletStyle.SectionSign:
				result = "§";
				break;

			// Any enum value without a case here throws rather than falling back to a default
			// glyph.
			default:
				throw new NotSupportedException($"Unsupported BulletStyle [{bulletStyle}]");
		}
		return result;
	}
}
