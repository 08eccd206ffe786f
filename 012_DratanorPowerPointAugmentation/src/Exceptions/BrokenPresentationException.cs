/*
 * An exception with only a parameterless constructor, so its instances carry no message or inner
 * exception.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation.Exceptions
{
    public class BrokenPresentationException : Exception
    {
        public BrokenPresentationException() { }
    }
}
