/*
 * Exception that stores the non-null Name it was built with; a null name throws
 * ArgumentNullException, and the base message stays at its default.
 */
namespace Dratanor.Data.Readers.Clipboard
{
    using System;

    public class NamedRangeMissingException : Exception
    {
        public NamedRangeMissingException(string name)
        {
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }
    }
}
