/*
 * Auto is an alias of Default, so the two compare equal.
 */
namespace Dratanor.Elements.Text
{
    public enum BaselineAlignment
    {
        Default,
        Subscript,
        Superscript,
        Auto = Default,
    }
}
