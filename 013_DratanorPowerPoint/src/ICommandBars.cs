namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Runs the host's built-in commands by their idMso.
    /// </summary>
    public interface ICommandBars
    {
        void ExecuteMso(string id);
    }
}
