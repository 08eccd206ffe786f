using System;

namespace Dratanor.Office.Exceptions
{
    /// <summary>
    /// The host found no item under the given name or index.
    /// </summary>
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(Exception innerException)
            : base("The host has no such item.", innerException)
        {
        }
    }
}
