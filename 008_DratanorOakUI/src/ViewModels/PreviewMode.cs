namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Controls when a preview is refreshed.
    /// </summary>
    public enum PreviewMode
    {
        /// <summary>
        /// Only update preview when instructed.
        /// </summary>
        Manual,
        /// <summary>
        /// Automatically update preview when input array changes.
        /// </summary>
        Automatic
    }
}
