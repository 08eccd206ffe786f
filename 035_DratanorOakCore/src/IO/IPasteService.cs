using Dratanor.Events;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Pastes the clipboard's content into the document.
/// </summary>
public interface IPasteService
{
    bool CanPaste { get; }

    IEvent<IPasteService, EventArgs> CanPasteChanged { get; }

    IClipboardService ClipboardService { get; }

    ClipboardContent Content { get; }

    void Paste(out bool cancelDefault);
}
