namespace Dratanor.Office.Extensibility.Attributes
{
    /// <summary>
    /// Ribbon Control Property size Type
    /// http://msdn.microsoft.com/en-us/library/office/ee691831.aspx
    /// </summary>
    public enum Size
    {
        /// <summary>
        /// Only Large changes SizeAttribute output; every other value is written as normal.
        /// </summary>
        Normal,
        Large,
        Small
    }
}
