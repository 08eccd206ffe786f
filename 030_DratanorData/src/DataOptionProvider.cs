/*
 * Specializes OptionProviderBase for DataOption and adds no members of its own.
 */
using Dratanor.Dynamic;

namespace Dratanor.Data
{
    public sealed class DataOptionProvider : OptionProviderBase<DataOption>
    {
        public DataOptionProvider()
        { }
    }
}
