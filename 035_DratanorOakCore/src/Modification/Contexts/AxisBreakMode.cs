namespace Dratanor.Oak.Core.Modification.Contexts
{
    /// <summary>
    /// Provides modes of axis breaks
    /// </summary>
    public enum AxisBreakMode
    {
        /// <summary>
        /// The member order sets the underlying values, with Legacy as 0 and Manual as 1.
        /// </summary>
        Legacy,
        
        Manual
    }
}
