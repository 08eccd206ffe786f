namespace Dratanor.Office
{
    /// <summary>
    /// How text lines up with the baseline, numbered as the host numbers them.
    /// </summary>
    public enum BaselineAlignment
    {
        Normal = 1
    }
}
