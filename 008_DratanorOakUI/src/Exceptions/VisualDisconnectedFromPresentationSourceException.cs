/*
 * Exception with no message or payload; only its type identifies the failure.
 */
using System;

namespace Dratanor.Oak.UI.Exceptions
{
    public class VisualDisconnectedFromPresentationSourceException : Exception
    {
        public VisualDisconnectedFromPresentationSourceException() : base()
        {
        }
    }
}
