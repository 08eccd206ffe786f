namespace Dratanor.Office
{
    /// <summary>
    /// The add-in's ribbon as the host loads it; handed to the parts that hold on to it.
    /// </summary>
    public interface IRibbon
    {
        /// <summary>
        /// Asks the host to read every control's state again.
        /// </summary>
        void Invalidate();
    }
}
