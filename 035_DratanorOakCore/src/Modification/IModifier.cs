/*
 * Base modifier contract combining modifiability and data equality, exposing filter domains, an
 * icon and a ModifierCore; WithModifierCore returns a modifier that carries the given core.
 */
namespace Dratanor.Oak.Core.Modification;

using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Filtering;

public interface IModifier : IModifiableObject, IDataEquatable<IModifier>
{
    FilterDomain AvailableDomains { get; }
    AbstractIcons Icon { get; }
    ModifierCore ModifierCore { get; }

    IModifier WithModifierCore(ModifierCore modifierCore);
}
