/*
 * Event data carrying a Type that any handler can replace through its public setter.
 */
using System;

namespace Dratanor.Oak.Core.EventArguments
{
    public class RequestContextTypeEventArgs : EventArgs
    {
        public RequestContextTypeEventArgs(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }
    }
}
