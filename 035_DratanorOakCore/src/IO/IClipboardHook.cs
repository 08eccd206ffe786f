using System.Reactive;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Notifies when the system clipboard changes.
/// </summary>
public interface IClipboardHook
{
    IObservable<Unit> ClipboardChanged { get; }
}
