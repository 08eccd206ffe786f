/*
 * Tags a text segment as a bullet, whitespace, trailing whitespace or a soft break, or as none of
 * these.
 */
namespace Dratanor.Elements.Text.Results
{
    public enum SegmentTypeHint
    {
        None,
        BulletCharacter,
        InvisibleBulletCharacter,
        Whitespace,
        TrailingWhitespace,
        SoftLineBreak,
    }
}
