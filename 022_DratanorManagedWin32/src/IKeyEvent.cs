/*
 * Keyboard event contract exposing key and scan codes, up, down and extended state, and a way to
 * mark the event handled.
 */
namespace Dratanor.ManagedWin32;

public interface IKeyEvent
{
    public bool IsExtendedKey { get; }

    public bool IsKeyDown { get; }

    public bool IsKeyUp { get; }

    public int KeyCode { get; }

    public int ScanCode { get; }

    public void MarkAsHandled();
}
