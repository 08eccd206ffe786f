namespace Dratanor.Oak.Core.Modification.Contexts
{
    /// <summary>
    /// Indicates by what method the length is determined.
    /// </summary>
    public enum ModableLengthState
    {
        /// <summary>
        /// The length is determined automatically.
        /// </summary>
        Automatic,

        /// <summary>
        /// The length is determined explicitly in the length.
        /// </summary>
        Absolute,

        /// <summary>
        /// The length is derived from the size of the page object.
        /// </summary>
        FitToSize,

        /// <summary>
        /// The length is derived from the aggregated size of the content.
        /// </summary>
        FitToContent,

        /// <summary>
        /// The length is determined relative to a total length.
        /// </summary>
        Relative
    }
}
