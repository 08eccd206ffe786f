namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Starts a program or file.
/// </summary>
public sealed class StartProcessEffect : IApplicationEffect
{
    public StartProcessEffect(string filePath)
    {
        FilePath = filePath;
    }

    public string FilePath { get; }
}
