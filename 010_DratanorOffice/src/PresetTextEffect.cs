namespace Dratanor.Office
{
    /// <summary>
    /// A preset WordArt effect, as the host numbers them.
    /// </summary>
    public enum PresetTextEffect
    {
    }
}
