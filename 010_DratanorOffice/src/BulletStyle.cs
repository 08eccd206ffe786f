namespace Dratanor.Office
{
    /// <summary>
    /// The numbering style of a numbered bullet, numbered as the host numbers them.
    /// </summary>
    public enum BulletStyle
    {
        AlphabeticallyLowercase = 0,
        ArabicNumbers = 3,
        RomanNumbers = 7
    }
}
