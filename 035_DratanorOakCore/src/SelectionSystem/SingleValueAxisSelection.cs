/*
 * Holds a single value-axis key, fixed at construction, as an axis selection.
 */
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.SelectionSystem;

public class SingleValueAxisSelection(
    ValueAxisKey valueAxisKey) : IValueAxisSelection
{
    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;
}
