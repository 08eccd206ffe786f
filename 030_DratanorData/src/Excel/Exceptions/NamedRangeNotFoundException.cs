/*
 * Exception that carries a range name. Its constructor rejects a null name with
 * ArgumentNullException.
 */
using System;

namespace Dratanor.Data.Excel.Exceptions
{
    public class NamedRangeNotFoundException : Exception
    {
        public NamedRangeNotFoundException(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }
    }
}
