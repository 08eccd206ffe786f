namespace Dratanor.Oak.Core.StateMachine.Effects;

/// <summary>
/// Opens a web page in the browser.
/// </summary>
public sealed class OpenWebPageEffect : IApplicationEffect
{
    public OpenWebPageEffect(string url)
    {
        Url = url;
    }

    public string Url { get; }
}
