namespace Dratanor.Oak.Core
{
    /// <summary>
    /// The key handler of each window scope: it takes no keys of its own, so every key goes on to
    /// PowerPoint.
    /// </summary>
    public sealed class TemporaryKeyHandler : IKeyHandler
    {
    }
}
