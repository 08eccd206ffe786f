/*
 * Lists negative display definitions; unlike the other repositories here, it has no key resolver.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;

public interface INegativeDisplayRepository
{
    IEnumerable<NegativeDisplayDefinition> Modes { get; }
}
