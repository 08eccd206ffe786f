namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Starts activating a licence; tells whether the request came from the start screen (the
/// ribbon's activate licence button sends false).
/// </summary>
public sealed class StartActivateLicenseCommand
{
    public StartActivateLicenseCommand(bool isInvokedFromStartScreen)
    {
        IsInvokedFromStartScreen = isInvokedFromStartScreen;
    }

    public bool IsInvokedFromStartScreen { get; }
}
