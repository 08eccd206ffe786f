/*
 * Exception type that carries only a message and adds no data of its own.
 */
using System;

namespace Dratanor.Data.Readers.Clipboard
{
  public sealed class ClipboardFormatException : Exception
  {
    public ClipboardFormatException(string message)
      : base(message)
    { }
  }
}
