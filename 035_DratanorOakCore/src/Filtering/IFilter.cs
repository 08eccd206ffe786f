using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;

namespace Dratanor.Oak.Core.Filtering;

public interface IFilter : IDataEquatable<IFilter>
{
    FilterCore FilterCore { get; }

    AbstractIcons Icon { get; }

    string Name { get; }

    IFilter WithFilterCore(FilterCore filterCore);
}
