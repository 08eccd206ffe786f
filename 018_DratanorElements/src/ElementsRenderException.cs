/*
 * Exception type for rendering failures, carrying a message and optionally the exception that
 * caused it.
 */
using System;

namespace Dratanor.Elements;

public class ElementsRenderException : Exception
{
    public ElementsRenderException(string message) : base(message)
    {
    }

    public ElementsRenderException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
