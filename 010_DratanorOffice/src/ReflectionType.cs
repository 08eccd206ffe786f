namespace Dratanor.Office
{
    /// <summary>
    /// The preset of a reflection effect, as the host numbers them.
    /// </summary>
    public enum ReflectionType
    {
    }
}
