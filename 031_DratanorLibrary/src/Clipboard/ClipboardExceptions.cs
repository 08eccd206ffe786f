namespace Dratanor.Library.Clipboard;

// The failures a clipboard reports when it cannot be opened, closed or read.

public sealed class ClipboardCantOpenException(string message, Exception innerException = null) : Exception(message, innerException);

public sealed class ClipboardCantCloseException(string message, Exception innerException = null) : Exception(message, innerException);

public sealed class ClipboardBadDataException(string message, Exception innerException = null) : Exception(message, innerException);

public sealed class ClipboardOutOfMemoryException(string message, Exception innerException = null) : Exception(message, innerException);
